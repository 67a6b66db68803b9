using UnityEngine;

/// <summary>
/// Генерирует три улучшения оружия разных статов.
/// Редкость: Gold с шансом goldChance, иначе Blue с шансом blueChance, иначе White.
/// Каждый шанс растёт с числом боёв без этой редкости (pity), пока не станет гарантированным.
/// </summary>
public static class WeaponUpgradeGenerator
{
    private const int UpgradeCount = 3;

    // Прибавка к шансу за каждый бой без редкости
    private const float GoldPityStep = 0.05f;  // 10% -> гарантия через 18 боёв
    private const float BluePityStep = 0.10f;  // 25% -> гарантия через 8 боёв

    public static WeaponUpgrade[] Generate(int battlesWithoutBlue, int battlesWithoutGold, float goldChance, float blueChance)
    {
        float gold = goldChance + battlesWithoutGold * GoldPityStep;
        float blue = blueChance + battlesWithoutBlue * BluePityStep;

        // Разные статы: перемешиваем все и берём первые три
        UpgradeStat[] stats = (UpgradeStat[])System.Enum.GetValues(typeof(UpgradeStat));
        for (int i = stats.Length - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            (stats[i], stats[j]) = (stats[j], stats[i]);
        }

        var upgrades = new WeaponUpgrade[UpgradeCount];
        for (int i = 0; i < UpgradeCount; i++)
        {
            UpgradeRarity rarity = Roll(gold) ? UpgradeRarity.Gold
                                 : Roll(blue) ? UpgradeRarity.Blue
                                 : UpgradeRarity.White;

            upgrades[i] = new WeaponUpgrade
            {
                stat   = stats[i],
                rarity = rarity,
                value  = BaseValue(stats[i]) * RarityMultiplier(rarity)
            };
        }

        return upgrades;
    }

    private static bool Roll(float chance) => chance >= 1f || Random.value < chance;

    // Базовая величина (White): "Health +15" / "Damage +2" / "Stamina Regen +1"
    private static int BaseValue(UpgradeStat stat) => stat switch
    {
        UpgradeStat.MaxHP        => 15,
        UpgradeStat.Damage       => 2,
        UpgradeStat.StaminaRegen => 1,
        UpgradeStat.Defence      => 1,
        UpgradeStat.MaxStamina   => 10,
        _                        => 1
    };

    private static int RarityMultiplier(UpgradeRarity rarity) => rarity switch
    {
        UpgradeRarity.Gold => 3,
        UpgradeRarity.Blue => 2,
        _                  => 1
    };
}
