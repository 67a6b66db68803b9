/// <summary>
/// Одно улучшение оружия из окна выбора после победы.
/// </summary>
public class WeaponUpgrade
{
    public UpgradeStat stat;
    public UpgradeRarity rarity;
    public int value;

    public string StatDisplayName() => stat switch
    {
        UpgradeStat.MaxHP        => "Health",
        UpgradeStat.Damage       => "Damage",
        UpgradeStat.StaminaRegen => "Stamina Regen",
        UpgradeStat.Defence      => "Defence",
        UpgradeStat.MaxStamina   => "Stamina",
        _                        => stat.ToString()
    };

    public string RarityDisplayName() => rarity switch
    {
        UpgradeRarity.White => "Common",
        UpgradeRarity.Blue  => "Rare",
        UpgradeRarity.Gold  => "Epic",
        _                   => rarity.ToString()
    };
}
