/// <summary>
/// Lists passive effect kinds: six stat boosts or reductions first, then the event-based kinds.
/// </summary>
public enum PassiveEffectType
{
    DamageBoost,
    DefenceBoost,
    StaminaBoost,
    StaminaRegenBoost,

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
