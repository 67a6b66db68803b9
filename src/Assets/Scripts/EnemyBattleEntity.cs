using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// HP and stamina changes are pushed to BattleUI only when one is registered.
/// </summary>
public class EnemyBattleEntity : BattleEntity
{
    [Header("Animators")]
    public RuntimeAnimatorController defaultAnimator;
    public RuntimeAnimatorController battleAnimator;

    public List<CardData> selectedCards { get; private set; } = new List<CardData>();

    protected override void OnHealthChanged()
    {
        ServiceLocator.Instance.GetService<BattleUI>()?.UpdateEnemyHP(currentHP, EffectiveMaxHP);
    }

    protected override void OnStaminaChanged()
    {
        ServiceLocator.Instance.GetService<BattleUI>()?.UpdateEnemyStamina(currentStamina, EffectiveMaxStamina);
    }

    /// <summary>
    /// Shuffles the enemy's card pool and selects cards to fill the player's step slots.
    /// Accumulates stamina cost per step; cards that would exceed the remaining stamina are skipped,
    /// so the enemy may end up with fewer cards than steps.
    /// </summary>
    public void PlanRound(int stepCount)
    {
        // Fisher–Yates shuffle. Random.Range's int upper bound is exclusive, hence i + 1.
        List<CardData> shuffled = CardPool;
        for (int i = shuffled.Count - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            (shuffled[i], shuffled[j]) = (shuffled[j], shuffled[i]);
        }

        selectedCards = new List<CardData>();
        // The scan continues past unaffordable cards, so cheaper later ones still fit. For
        // example, stamina 5, costs 3, 4, 2, stepCount 3: takes 3, skips 4, takes 2, giving 2
        // cards.
        int remainingStamina = currentStamina;
        foreach (CardData card in shuffled)
        {
            if (selectedCards.Count >= stepCount)
            {
                break;
            }
            int cost = StatsModifier.ApplyStaminaCost(card.staminaCost);
            if (cost <= remainingStamina)
            {
                selectedCards.Add(card);
                remainingStamina -= cost;
            }
        }
    }

    /// <summary>Returns the card assigned to the given step, or null if past the end (enemy loses turn).</summary>
    public CardData GetCardForStep(int step)
    {
        // Any step at or beyond the planned count yields null. step must be non-negative.
        if (step >= selectedCards.Count)
        {
            return null;
        }

        return selectedCards[step];
    }

    /// <summary>
    /// A null controller slot leaves the Animator's current controller in place.
    /// </summary>
    public void EnterBattle()
    {
        Animator animator = GetAnimator();
        if (animator != null && battleAnimator != null)
        {
            animator.runtimeAnimatorController = battleAnimator;
        }
    }

    public void ExitBattle()
    {
        Animator animator = GetAnimator();
        if (animator != null && defaultAnimator != null)
        {
            animator.runtimeAnimatorController = defaultAnimator;
        }
    }

    /// <summary>
    /// Переключает Animator на боевой и запускает анимацию смерти.
    /// Используется при загрузке сохранения для уже побеждённых врагов.
    /// </summary>
    public void ApplyDeathVisual()
    {
        Animator animator = GetAnimator();
        if (animator == null)
        {
            return;
        }

        if (battleAnimator != null)
        {
            animator.runtimeAnimatorController = battleAnimator;
        }

        // The "Death" trigger must exist in the controller active at this point, which is the
        // current one when battleAnimator is unset.
        animator.SetTrigger("Death");
    }
}
