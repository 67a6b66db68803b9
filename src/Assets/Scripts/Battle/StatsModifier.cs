/*
 * Holds a character's stat modifiers and applies them to damage dealt, damage received and stamina
 * costs. Reset returns every field to the same defaults as the field initializers.
 */
using System;
using UnityEngine;

[Serializable]
public class StatsModifier
{
    // Multipliers — < 1 = скидка, > 1 = штраф
    public float damageMult        = 1f;
    public int bonusDefence = 0;
    public float staminaCostMult   = 1f;

    // Flat bonuses
    public int bonusMaxHP             = 0;
    public int bonusMaxStamina        = 0;
    public int bonusStaminaRegen      = 0;
    public int bonusDamage            = 0;

    // Probability bonuses (0–1)
    public float dodgeChanceBonus     = 0f;
    public float critChance           = 0f;
    public float critMultiplier       = 1.5f;

    public void Reset()
    {
        damageMult        = 1f;
        bonusDefence      = 0;
        staminaCostMult   = 1f;
        bonusMaxHP        = 0;
        bonusMaxStamina   = 0;
        bonusStaminaRegen = 0;
        bonusDamage       = 0;
        dodgeChanceBonus  = 0f;
        critChance        = 0f;
        critMultiplier    = 1.5f;
    }

    public int ApplyDamageDealt(int baseDamage)
    {
        // The flat bonus is added before the multiplier. For example, base 10, bonus 2 and mult
        // 1.5 give 18, and a crit at 1.5 raises it to 27.
        float result = (baseDamage + bonusDamage) * damageMult;
        // The crit is rolled only when critChance is positive, and Random.value falls in 0 to 1.
        if (critChance > 0f && UnityEngine.Random.value < critChance)
            result *= critMultiplier;
        return Mathf.RoundToInt(result);
    }

    public int ApplyDamageReceived(int incomingDamage, int baseDefence)
    {
        // Defence is subtracted flatly with a floor of 1. For example, 5 incoming against 4 + 3
        // defence still deals 1.
        return Mathf.Max(1, incomingDamage - (baseDefence + bonusDefence));
    }

    /// <summary>
    /// The result rounds to the nearest int and is never negative. At a tie it goes to the even
    /// number: cost 5 at 0.5 gives 2.5, which becomes 2.
    /// </summary>
    public int ApplyStaminaCost(int baseCost)
        => Mathf.Max(0, Mathf.RoundToInt(baseCost * staminaCostMult));
}
