using UnityEngine;

/// <summary>
/// Данные пассивного навыка: тип эффекта и его величина.
/// DamageBoost — проценты урона, DefenceBoost и StaminaBoost — единицы.
/// </summary>
[CreateAssetMenu(menuName = "Battle/Passive Skill")]
public class PassiveSkillData : ScriptableObject
{
    [Header("Effect")]
    public PassiveEffectType effectType;

    [Tooltip("Величина эффекта: % для DamageBoost, единицы для DefenceBoost / StaminaBoost")]
    public float value;
}

public enum BattleEffectType
{
    BonusDefence,
    DamageAmplify,
    StaminaRegenDebuff
}

public enum BattleEffectScope
{
    Round,
    Step
}

public enum PassiveTrigger
{
    Constant,
    OnRoundStart,
    OnRoundEnd,
    OnDamaged,
    OnCardUsed,
    OnKill,
    OnLowHP
}
