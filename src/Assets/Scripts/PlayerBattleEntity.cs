using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Боевая сущность игрока: рука карт и выбор до трёх карт на раунд
/// (порядок выбора = порядок шагов). HP переносится между боями,
/// базовые статы учитывают улучшения оружия из WeaponUpgradeTracker.
/// </summary>
public class PlayerBattleEntity : BattleEntity
{
    public const int MaxSelectedCards = 3;

    public event Action<List<CardInstance>> OnHandChanged;
    public event Action<List<CardInstance>> OnSelectionChanged;
    public event Action<bool> OnCanConfirmChanged;

    /// <summary>Выбранные карты в порядке выбора — в этом порядке они и разыгрываются.</summary>
    public List<CardInstance> selectedCards { get; private set; } = new List<CardInstance>();

    private List<CardInstance> _hand = new List<CardInstance>();

    // Базовые статы оружия + накопленные улучшения
    public override int BaseMaxHP => base.BaseMaxHP + (WeaponUpgradeTracker.Instance?.BonusMaxHP ?? 0);
    public override int BaseMaxStamina => base.BaseMaxStamina + (WeaponUpgradeTracker.Instance?.BonusMaxStamina ?? 0);
    public override int BaseStaminaRegen => base.BaseStaminaRegen + (WeaponUpgradeTracker.Instance?.BonusStaminaRegen ?? 0);
    public override int BaseWeaponDamage => base.BaseWeaponDamage + (WeaponUpgradeTracker.Instance?.BonusDamage ?? 0);
    public override int BaseDefence => base.BaseDefence + (WeaponUpgradeTracker.Instance?.BonusDefence ?? 0);

    // ------------------------------------------------------------------ Lifecycle ---

    protected override void Awake()
    {
        base.Awake();
        ServiceLocator.Instance.RegisterService(this);
    }

    private void OnDestroy()
    {
        ServiceLocator.Instance.UnregisterService<PlayerBattleEntity>();
    }

    /// <summary>
    /// HP игрока сохраняется между боями (лавка лечения, сохранение):
    /// если HP больше 0 — переносится с ограничением по максимуму, иначе заполняется базой.
    /// </summary>
    public override void Initialize(BattleEventBus bus)
    {
        int keptHP = currentHP;
        base.Initialize(bus);

        if (keptHP > 0)
        {
            currentHP = Mathf.Min(keptHP, EffectiveMaxHP);
            NotifyHealthChanged();
        }
    }

    // ------------------------------------------------------------------ Hand ---

    /// <summary>Раздаёт по карте на каждую карту пула и сбрасывает выбор.</summary>
    public void DrawHand()
    {
        List<CardData> pool = CardPool;
        _hand = new List<CardInstance>(pool.Count);
        for (int i = 0; i < pool.Count; i++)
        {
            _hand.Add(new CardInstance(pool[i], i));
        }

        selectedCards.Clear();
        Debug.Log($"[PlayerBattleEntity] Роздано карт: {_hand.Count}");

        OnHandChanged?.Invoke(_hand);
        OnSelectionChanged?.Invoke(selectedCards);
        OnCanConfirmChanged?.Invoke(CanConfirm());
    }

    /// <summary>
    /// Добавляет карту руки в выбор, если выбрано меньше трёх и хватает стамины,
    /// оставшейся после уже выбранных карт.
    /// </summary>
    public bool TrySelectCard(CardInstance card)
    {
        if (!_hand.Contains(card) || selectedCards.Contains(card))
        {
            return false;
        }

        if (selectedCards.Count >= MaxSelectedCards || !CanAfford(card))
        {
            return false;
        }

        selectedCards.Add(card);
        RaiseSelectionChanged();
        return true;
    }

    public void DeselectCard(CardInstance card)
    {
        selectedCards.Remove(card);
        RaiseSelectionChanged();
    }

    /// <summary>Суммарная стоимость выбранных карт с учётом модификаторов.</summary>
    public int SelectedStaminaCost()
    {
        int total = 0;
        foreach (CardInstance card in selectedCards)
        {
            total += StatsModifier.ApplyStaminaCost(card.Data.staminaCost);
        }

        return total;
    }

    /// <summary>
    /// Можно подтвердить, когда выбраны три карты или больше ни одну карту руки не оплатить
    /// (как InheritanceStorage.CanConfirm: полный выбор или всё, что возможно).
    /// </summary>
    public bool CanConfirm()
    {
        if (selectedCards.Count >= MaxSelectedCards)
        {
            return true;
        }

        foreach (CardInstance card in _hand)
        {
            if (!selectedCards.Contains(card) && CanAfford(card))
            {
                return false;
            }
        }

        return true;
    }

    // ------------------------------------------------------------------ Stamina ---

    /// <summary>Обычная регенерация плюс бонус оружия, не выше максимума.</summary>
    public void RegenStaminaWithBonus()
    {
        RegenStamina();
        currentStamina = Mathf.Min(EffectiveMaxStamina, currentStamina + BonusStaminaRegenBase);
        OnStaminaChanged();
    }

    // ------------------------------------------------------------------ UI ---

    protected override void OnHealthChanged()
    {
        ServiceLocator.Instance.GetService<BattleUI>()?.UpdatePlayerHP(currentHP, EffectiveMaxHP);
    }

    protected override void OnStaminaChanged()
    {
        ServiceLocator.Instance.GetService<BattleUI>()?.UpdatePlayerStamina(currentStamina, EffectiveMaxStamina);
    }

    private bool CanAfford(CardInstance card)
    {
        int cost = StatsModifier.ApplyStaminaCost(card.Data.staminaCost);
        return cost <= currentStamina - SelectedStaminaCost();
    }

    private void RaiseSelectionChanged()
    {
        OnSelectionChanged?.Invoke(selectedCards);
        OnCanConfirmChanged?.Invoke(CanConfirm());
    }
}
