/// <summary>
/// Holds one timed modifier: its kind, numeric value, scope and remaining count. Tick decrements
/// the count and reports whether any remains, so rounds = 1 expires on the first tick, and 0 or
/// less also expires then.
/// </summary>
public class BattleEffect
{
    public BattleEffectType Type { get; }
    public BattleEffectScope Scope { get; }
    public float Value { get; }
    public int RoundsLeft { get; private set; }

    public BattleEffect(BattleEffectType type, float value, int rounds, BattleEffectScope scope = BattleEffectScope.Round)
    {
        Type = type;
        Value = value;
        RoundsLeft = rounds;
        Scope = scope;
    }

    /// <summary>Уменьшает оставшуюся длительность. Возвращает false, когда эффект истёк.</summary>
    public bool Tick()
    {
        RoundsLeft--;
        return RoundsLeft > 0;
    }
}
