using UnityEngine;

/// <summary>
/// Хранит бонусы взятых улучшений оружия и счётчики pity для редкостей.
/// PlayerBattleEntity прибавляет бонусы к базовым статам.
/// </summary>
public class WeaponUpgradeTracker : MonoBehaviour
{
    public static WeaponUpgradeTracker Instance { get; private set; }

    [Header("Rarity Chances")]
    [Tooltip("Базовый шанс золотого (Epic) улучшения")]
    [Range(0f, 1f)] public float goldChance = 0.10f;
    [Tooltip("Базовый шанс синего (Rare) улучшения")]
    [Range(0f, 1f)] public float blueChance = 0.25f;

    public int BattlesWithoutBlue { get; private set; }
    public int BattlesWithoutGold { get; private set; }

    public int BonusDamage { get; private set; }
    public int BonusDefence { get; private set; }
    public int BonusMaxHP { get; private set; }
    public int BonusMaxStamina { get; private set; }
    public int BonusStaminaRegen { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    /// <summary>Счётчик редкости сбрасывается, если она выпала, иначе растёт.</summary>
    public void RecordBattle(bool hitBlue, bool hitGold)
    {
        BattlesWithoutBlue = hitBlue ? 0 : BattlesWithoutBlue + 1;
        BattlesWithoutGold = hitGold ? 0 : BattlesWithoutGold + 1;
    }

    public void ApplyUpgrade(WeaponUpgrade upgrade, PlayerBattleEntity player)
    {
        switch (upgrade.stat)
        {
            case UpgradeStat.Damage:
                BonusDamage += upgrade.value;
                break;
            case UpgradeStat.Defence:
                BonusDefence += upgrade.value;
                break;
            case UpgradeStat.MaxHP:
                BonusMaxHP += upgrade.value;
                break;
            case UpgradeStat.MaxStamina:
                BonusMaxStamina += upgrade.value;
                break;
            case UpgradeStat.StaminaRegen:
                BonusStaminaRegen += upgrade.value;
                break;
        }

        Debug.Log($"[WeaponUpgradeTracker] Улучшение: {upgrade.StatDisplayName()} +{upgrade.value} ({upgrade.RarityDisplayName()})");

        // "Health +15" поднимает и текущее HP на ту же величину
        if (upgrade.stat == UpgradeStat.MaxHP)
        {
            player.Heal(upgrade.value);
        }

        player.NotifyHealthChanged();
        ServiceLocator.Instance.GetService<BattleUI>()?.UpdatePlayerStamina(player.currentStamina, player.EffectiveMaxStamina);
    }

    public void LoadFromSave(int bonusDamage, int bonusDefence, int bonusMaxHP, int bonusMaxStamina,
                             int bonusStaminaRegen, int battlesWithoutBlue, int battlesWithoutGold)
    {
        BonusDamage = bonusDamage;
        BonusDefence = bonusDefence;
        BonusMaxHP = bonusMaxHP;
        BonusMaxStamina = bonusMaxStamina;
        BonusStaminaRegen = bonusStaminaRegen;
        BattlesWithoutBlue = battlesWithoutBlue;
        BattlesWithoutGold = battlesWithoutGold;
    }
}
