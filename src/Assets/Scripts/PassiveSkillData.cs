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
