/// <summary>
/// Defines three upgrade rarity tiers and five upgrade stat kinds.
/// </summary>
public enum UpgradeRarity
{
    White,
    Blue,
    Gold
}

public enum UpgradeStat
{
    Damage,
    Defence,
    MaxHP,
    MaxStamina,
    StaminaRegen
}
