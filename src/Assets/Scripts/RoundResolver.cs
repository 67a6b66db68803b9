using System.Collections;
using UnityEngine;

// ──────────────────────────────────────────────
// Контекст шага — передаётся в каждый Effect
// ──────────────────────────────────────────────

public struct StepContext
{
    public BattleEntity self;
    public BattleEntity opponent;
    public CardData selfCard;
    public CardData opponentCard;
    public int weaponDamage;

    public IEnumerator WaitSelfAnim() =>
        self.GetAnimationSignal()?.WaitForComplete(5f) ?? EmptyRoutine();

    public IEnumerator WaitOpponentAnim() =>
        opponent.GetAnimationSignal()?.WaitForComplete(5f) ?? EmptyRoutine();

    static IEnumerator EmptyRoutine() { yield break; }

    public int CalcDamage()
    {
        var baseDamage  = Mathf.RoundToInt(weaponDamage * selfCard.damageCoefficient);
        var finalDamage = self.StatsModifier.ApplyDamageDealt(baseDamage);
        Debug.Log($"[CalcDamage] {self.gameObject.name} | base={baseDamage} mult={self.StatsModifier.damageMult:F2} final={finalDamage}");
        return finalDamage;
    }
}

// ──────────────────────────────────────────────
// Реализации Effect'ов
// ──────────────────────────────────────────────

public class AttackEffect : ICardEffect
{
    public IEnumerator Execute(StepContext ctx)
    {
        ctx.self.SpendStamina(ctx.selfCard.staminaCost);
        ctx.self.PlayAnimation(ctx.selfCard.animationTrigger);
        yield return ctx.WaitSelfAnim();

        if (ctx.opponentCard == null ||
            (ctx.opponentCard.cardType != CardType.Dodge && ctx.opponentCard.cardType != CardType.Parry))
        {
            var damage = ctx.CalcDamage();
            ctx.opponent.TakeDamage(damage, ctx.self);
        }
    }
}

public class DodgeEffect : ICardEffect
{
    public IEnumerator Execute(StepContext ctx)
    {
        ctx.self.SpendStamina(ctx.selfCard.staminaCost);
        ctx.self.PlayAnimation(ctx.selfCard.animationTrigger);
        yield return ctx.WaitSelfAnim();
    }
}

public class ParryEffect : ICardEffect
{
    public IEnumerator Execute(StepContext ctx)
    {
        ctx.self.SpendStamina(ctx.selfCard.staminaCost);
        ctx.self.PlayAnimation(ctx.selfCard.animationTrigger);
        yield return ctx.WaitSelfAnim();

        if (ctx.opponentCard != null && ctx.opponentCard.cardType == CardType.Attack)
        {
            ctx.self.PlayAnimation(ctx.selfCard.counterAnimationTrigger);
            yield return ctx.WaitSelfAnim();
            var damage = ctx.CalcDamage();
            ctx.opponent.TakeDamage(damage, ctx.self);
        }
    }
}

public class BlockEffect : ICardEffect
{
    public IEnumerator Execute(StepContext ctx)
    {
        ctx.self.SpendStamina(ctx.selfCard.staminaCost);
        ctx.self.PlayAnimation(ctx.selfCard.animationTrigger);

        var defBonus = Mathf.RoundToInt(ctx.selfCard.damageCoefficient);
        ctx.self.Effects.Add(new BattleEffect(BattleEffectType.BonusDefence, defBonus, 1, BattleEffectScope.Step));
        yield return ctx.WaitSelfAnim();
    }
}

public class FeintEffect : ICardEffect
{
    public IEnumerator Execute(StepContext ctx)
    {
        ctx.self.SpendStamina(ctx.selfCard.staminaCost);
        ctx.self.PlayAnimation(ctx.selfCard.animationTrigger);

        var defBonus = Mathf.RoundToInt(ctx.selfCard.damageCoefficient);
        ctx.self.Effects.Add(new BattleEffect(BattleEffectType.BonusDefence, defBonus, 1, BattleEffectScope.Step));
        yield return ctx.WaitSelfAnim();
    }
}

public class AllInEffect : ICardEffect
{
    public IEnumerator Execute(StepContext ctx)
    {
        ctx.self.SpendStamina(ctx.selfCard.staminaCost);
        ctx.self.PlayAnimation(ctx.selfCard.animationTrigger);
        yield return ctx.WaitSelfAnim();

        if (ctx.opponentCard == null ||
            (ctx.opponentCard.cardType != CardType.Dodge && ctx.opponentCard.cardType != CardType.Parry))
        {
            var damage = ctx.CalcDamage();
            ctx.opponent.TakeDamage(damage, ctx.self);
        }

        // healAmount — множитель урона (по умолчанию 2)
        var amplify = ctx.selfCard.healAmount > 0 ? ctx.selfCard.healAmount : 2f;
        ctx.self.Effects.Add(new BattleEffect(BattleEffectType.DamageAmplify, amplify, 1, BattleEffectScope.Step));
    }
}

public class SecondWindEffect : ICardEffect
{
    public IEnumerator Execute(StepContext ctx)
    {
        ctx.self.SpendStamina(ctx.selfCard.staminaCost);
        ctx.self.PlayAnimation(ctx.selfCard.animationTrigger);
        yield return ctx.WaitSelfAnim();

        // Полная регенерация выносливости
        ctx.self.currentStamina = ctx.self.EffectiveMaxStamina;

        // Дебафф регена: coefficient = множитель снижения регена (например 2 = /2)
        var penalty = ctx.selfCard.damageCoefficient > 0f ? ctx.selfCard.damageCoefficient : 2f;
        ctx.self.Effects.Add(new BattleEffect(BattleEffectType.StaminaRegenDebuff, penalty, 2, BattleEffectScope.Round));
    }
}

// ──────────────────────────────────────────────
// Фабрика
// ──────────────────────────────────────────────

public static class CardEffectFactory
{
    public static ICardEffect Create(CardType type) => type switch
    {
        CardType.Attack     => new AttackEffect(),
        CardType.Dodge      => new DodgeEffect(),
        CardType.Parry      => new ParryEffect(),
        CardType.Block      => new BlockEffect(),
        CardType.Feint      => new FeintEffect(),
        CardType.AllIn      => new AllInEffect(),
        CardType.SecondWind => new SecondWindEffect(),
        _                   => throw new System.ArgumentOutOfRangeException()
    };
}
