/*
 * Keeps the active battle effects and folds them into stat values. Defence bonuses add, while
 * damage amplifiers and stamina regen divisors multiply, and 1 is the neutral result when none
 * apply.
 */
using System.Collections.Generic;

public class BattleEffectHandler
{
    private readonly List<BattleEffect> _effects = new List<BattleEffect>();

    public void Add(BattleEffect effect) => _effects.Add(effect);

    public void Tick()
    {
        // The scope test comes first, so Step effects are neither ticked nor removed here.
        // TickStep mirrors this for the Step scope.
        _effects.RemoveAll(e => e.Scope == BattleEffectScope.Round && !e.Tick());
    }

    public void TickStep() => _effects.RemoveAll(e => e.Scope == BattleEffectScope.Step && !e.Tick());

    public void Clear() => _effects.Clear();

    public int GetBonusDefence()
    {
        int total = 0;
        foreach (var e in _effects)
            if (e.Type == BattleEffectType.BonusDefence)
                total += (int)e.Value;
        return total;
    }

    public float GetDamageAmplify()
    {
        float result = 1f;
        foreach (var e in _effects)
            if (e.Type == BattleEffectType.DamageAmplify)
                result *= e.Value;
        return result;
    }

    public float GetStaminaRegenDivisor()
    {
        float result = 1f;
        foreach (var e in _effects)
            if (e.Type == BattleEffectType.StaminaRegenDebuff)
                result *= e.Value;
        return result;
    }

    public bool HasAny() => _effects.Count > 0;
}
