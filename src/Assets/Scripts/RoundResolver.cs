/*
 * Resolves a battle round step by step. RoundResolver walks both sides' selected cards, and for
 * each step starts one coroutine per side. Each coroutine builds a StepContext and runs the
 * ICardEffect that CardEffectFactory picks by card type. The two coroutines run at the same time:
 * each effect pays stamina, plays its animation, waits on the entity's animation signal, then
 * applies damage or adds BattleEffects based on the opponent's card for the same step. After both
 * finish, the resolver waits for both entities to go idle and ticks step-level effects before the
 * next step.
 */
using System.Collections;
using UnityEngine;

// ──────────────────────────────────────────────
// Контекст шага — передаётся в каждый Effect
// ──────────────────────────────────────────────

public struct StepContext
{
    /// <summary>
    /// Acting entity for this effect; opponent is the other side of the same step, and each side
    /// gets its own context with the roles swapped.
    /// </summary>
    public BattleEntity self;
    public BattleEntity opponent;
    public CardData selfCard;
    public CardData opponentCard;
    /// <summary>
    /// Snapshot of the acting entity's EffectiveWeaponDamage taken when the card starts; CalcDamage
    /// scales this value, not the live one.
    /// </summary>
    public int weaponDamage;

    /// <summary>
    /// Yields the entity's animation-signal wait, or an empty routine that ends at once when the
    /// entity has no signal, so effects never block on a missing signal.
    /// </summary>
    public IEnumerator WaitSelfAnim() =>
        self.GetAnimationSignal()?.WaitForComplete(5f) ?? EmptyRoutine();

    public IEnumerator WaitOpponentAnim() =>
        opponent.GetAnimationSignal()?.WaitForComplete(5f) ?? EmptyRoutine();

    static IEnumerator EmptyRoutine() { yield break; }

    /// <summary>
    /// Damage is weaponDamage times the card's damageCoefficient, rounded, then passed through the
    /// acting entity's StatsModifier. Example: weaponDamage 10 with coefficient 1.5 gives base 15;
    /// Mathf.RoundToInt rounds halves to even, so 10 × 1.25 = 12.5 gives 12.
    /// </summary>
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
    /// <summary>
    /// Stamina is paid and the animation played before the wait, and damage lands only after the
    /// attacker's animation completes, which gives a concurrently running Block time to add its
    /// defence bonus first.
    /// </summary>
    public IEnumerator Execute(StepContext ctx)
    {
        ctx.self.SpendStamina(ctx.selfCard.staminaCost);
        ctx.self.PlayAnimation(ctx.selfCard.animationTrigger);
        yield return ctx.WaitSelfAnim();

        // A null opponent card means the opponent skipped this step, so the hit lands; only Dodge
        // and Parry cancel it.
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
    /// <summary>
    /// Pays stamina and animates only; the avoidance itself comes from AttackEffect and AllInEffect
    /// checking for a Dodge card.
    /// </summary>
    public IEnumerator Execute(StepContext ctx)
    {
        ctx.self.SpendStamina(ctx.selfCard.staminaCost);
        ctx.self.PlayAnimation(ctx.selfCard.animationTrigger);
        yield return ctx.WaitSelfAnim();
    }
}

public class ParryEffect : ICardEffect
{
    /// <summary>
    /// The parry animation always plays; only an opposing Attack (not AllIn) adds the counter
    /// animation and a hit computed from the parrier's own weapon damage and this card's
    /// coefficient.
    /// </summary>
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
    /// <summary>
    /// Adds a one-step BonusDefence effect before waiting on the animation, so it is already in
    /// self.Effects while the opponent's attack animation is still running. The bonus is the card's
    /// damageCoefficient rounded, e.g. 2.6 gives 3.
    /// </summary>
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
    /// <summary>
    /// Same steps as BlockEffect: a one-step BonusDefence equal to the rounded damageCoefficient,
    /// added before the animation wait.
    /// </summary>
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
    /// <summary>
    /// Deals damage under the same Dodge/Parry rule as AttackEffect, then adds a one-step
    /// DamageAmplify effect to self; it is added after CalcDamage, so it does not change this hit.
    /// </summary>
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
        // healAmount is an int, so the amplify is always a whole number here unless the fallback 2
        // applies.
        ctx.self.Effects.Add(new BattleEffect(BattleEffectType.DamageAmplify, amplify, 1, BattleEffectScope.Step));
    }
}

public class SecondWindEffect : ICardEffect
{
    /// <summary>
    /// Stamina ends at EffectiveMaxStamina whatever the card cost, and a StaminaRegenDebuff is
    /// added with value 2 and Round scope.
    /// </summary>
    public IEnumerator Execute(StepContext ctx)
    {
        ctx.self.SpendStamina(ctx.selfCard.staminaCost);
        ctx.self.PlayAnimation(ctx.selfCard.animationTrigger);
        yield return ctx.WaitSelfAnim();

        // Полная регенерация выносливости
        ctx.self.currentStamina = ctx.self.EffectiveMaxStamina;

        // Дебафф регена: coefficient = множитель снижения регена (например 2 = /2)
        var penalty = ctx.selfCard.damageCoefficient > 0f ? ctx.selfCard.damageCoefficient : 2f;
        // With CardData's default coefficient of 1 the penalty is 1; the fallback 2 applies only
        // to assets whose coefficient is 0 or less.
        ctx.self.Effects.Add(new BattleEffect(BattleEffectType.StaminaRegenDebuff, penalty, 2, BattleEffectScope.Round));
    }
}

// ──────────────────────────────────────────────
// Фабрика
// ──────────────────────────────────────────────

public static class CardEffectFactory
{
    /// <summary>
    /// Returns a fresh effect per call. Every CardType used on a card needs a case here, since the
    /// throw aborts PlayCard before it calls onDone, and ResolveRound waits on that flag.
    /// </summary>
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

// ──────────────────────────────────────────────
// Разрешение раунда
// ──────────────────────────────────────────────

public class RoundResolver : MonoBehaviour
{
    /// <summary>
    /// Registers itself so BattleManager can fetch it by type from ServiceLocator; OnDestroy
    /// removes the registration.
    /// </summary>
    private void Awake() => ServiceLocator.Instance.RegisterService(this);

    private void OnDestroy() => ServiceLocator.Instance.UnregisterService<RoundResolver>();

    /// <summary>
    /// Разыгрывает раунд по шагам: на каждом шаге карта игрока и карта врага
    /// действуют одновременно. Шагов столько, сколько карт у стороны с большим выбором;
    /// сторона без карты на шаге пропускает ход. Останавливается, когда одна из сторон падает.
    /// </summary>
    public IEnumerator ResolveRound(PlayerBattleEntity player, EnemyBattleEntity enemy, BattleEventBus bus)
    {
        // UI and popup spawner may be absent, so every use below is null-conditional.
        BattleUI ui = ServiceLocator.Instance.GetService<BattleUI>();
        DamagePopupSpawner popups = ServiceLocator.Instance.GetService<DamagePopupSpawner>();

        // Example: the player picked 3 cards and the enemy planned 2, giving 3 steps. On step 2
        // the player's third card is used and the enemy's card comes from GetCardForStep, which
        // may be null.
        int stepCount = Mathf.Max(player.selectedCards.Count, enemy.selectedCards.Count);

        // Death is checked only between steps, so a step in which someone falls still finishes,
        // including both card coroutines and the idle waits.
        for (int step = 0; step < stepCount && player.IsAlive && enemy.IsAlive; step++)
        {
            // An index past the player's selection yields null, meaning the player skips this
            // step.
            CardData playerCard = step < player.selectedCards.Count ? player.selectedCards[step].Data : null;
            CardData enemyCard  = enemy.GetCardForStep(step);

            ui?.HighlightStep(step);
            ui?.PlayStepCard(step);

            // Card-used events fire for both sides before either effect starts.
            if (playerCard != null) player.RaiseCardUsed(playerCard, step);
            if (enemyCard != null)  enemy.RaiseCardUsed(enemyCard, step);

            // Обе стороны действуют одновременно: блок должен встать до того, как долетит удар
            bool playerDone = playerCard == null;
            // A side with no card starts already done, so the wait loop below does not wait for
            // it.
            bool enemyDone  = enemyCard == null;

            // Both coroutines run on this component and report completion through the captured
            // flags; each receives the other side's card for the same step to decide its outcome.
            if (playerCard != null)
                StartCoroutine(PlayCard(player, enemy, playerCard, enemyCard, popups, () => playerDone = true));
            if (enemyCard != null)
                StartCoroutine(PlayCard(enemy, player, enemyCard, playerCard, popups, () => enemyDone = true));

            while (!playerDone || !enemyDone)
                yield return null;

            // Дожидаемся реакций (попадание, смерть) у обеих сторон
            BattleAnimationSignal playerSignal = player.GetAnimationSignal();
            // The enemy's idle wait starts only after the player's signal is idle.
            if (playerSignal != null) yield return playerSignal.WaitUntilIdle();

            BattleAnimationSignal enemySignal = enemy.GetAnimationSignal();
            if (enemySignal != null) yield return enemySignal.WaitUntilIdle();

            // Step-level ticks run here once per step, after both cards and reactions have
            // finished; per-round ticking happens in BattleManager.
            player.Effects.TickStep();
            enemy.Effects.TickStep();
        }

        // -1 matches no slot index, so every step highlight is cleared.
        ui?.HighlightStep(-1);
    }

    /// <summary>
    /// Runs one side's card for the current step: the effect runs to completion, then a defence
    /// label may spawn over the opponent, and onDone is called last so ResolveRound moves on only
    /// after the label.
    /// </summary>
    private IEnumerator PlayCard(BattleEntity self, BattleEntity opponent, CardData selfCard, CardData opponentCard,
                                 DamagePopupSpawner popups, System.Action onDone)
    {
        var ctx = new StepContext
        {
            self         = self,
            opponent     = opponent,
            selfCard     = selfCard,
            opponentCard = opponentCard,
            weaponDamage = self.EffectiveWeaponDamage
        };

        // Yielding the effect's IEnumerator runs it as a nested coroutine, so the label below
        // waits for all of the effect's animation waits.
        yield return CardEffectFactory.Create(selfCard.cardType).Execute(ctx);

        // Удар не прошёл — подпись над защитником в момент, когда он должен был попасть
        string label = DefenceLabel(selfCard, opponentCard);
        if (label != null) popups?.SpawnLabel(opponent, label);

        onDone();
    }

    /// <summary>
    /// Picks the text shown over the defender when this side's hit did not land: Attack or AllIn
    /// against Dodge gives DODGE, Attack against Parry gives COUNTER, and anything else, including
    /// a skipped opponent, gives null.
    /// </summary>
    private static string DefenceLabel(CardData attackCard, CardData defenceCard)
    {
        if (defenceCard == null) return null;

        bool isAttack = attackCard.cardType == CardType.Attack || attackCard.cardType == CardType.AllIn;
        if (isAttack && defenceCard.cardType == CardType.Dodge) return "DODGE";

        // Парирование с контратакой — только против обычной атаки (см. ParryEffect)
        if (attackCard.cardType == CardType.Attack && defenceCard.cardType == CardType.Parry) return "COUNTER";

        return null;
    }
}
