public enum PassiveEffectType
{
    // 기존
    DamageBoost,
    DefenceBoost,
    StaminaBoost,
    StaminaRegenBoost,

    // 신규
    HPBoost,
    StaminaCostReduce,

    // 이벤트 기반
    Thorns,
    Vampirism,
    Rage,
    LastStand,
    Momentum,
    RegenOnRoundEnd,
    Berserk,
    Assassin,
    Execution,
    Adrenaline,
}
