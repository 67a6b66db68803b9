/*
 * Base combatant holding HP, stamina, an effect list and a stat modifier. Its stats come from the
 * weapon, or from fixed defaults when there is none, plus StatsModifier bonuses. Awake sets up the
 * animation and passive components, and Initialize then binds an event bus, resets state and fills
 * HP and stamina to the effective maxima. Until Initialize runs the bus is null, so combat calls
 * skip their events. Subclasses observe changes through the two virtual hooks.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleEntity : MonoBehaviour
{
    [Header("Weapon")]
    public WeaponData weapon;

    [Header("Skill Loadout")]
    public SkillLoadout skillLoadout = new SkillLoadout();

    public StatsModifier StatsModifier { get; } = new StatsModifier();
    public BattleEffectHandler Effects { get; } = new BattleEffectHandler();

    // Runtime
    [System.NonSerialized] public int currentHP;
    [System.NonSerialized] public int currentStamina;

    // Базовые статы из оружия (до учёта модификаторов)
    public virtual int BaseMaxHP => weapon != null ? weapon.maxHP : 100;
    public virtual int BaseMaxStamina => weapon != null ? weapon.maxStamina : 100;
    public virtual int BaseStaminaRegen => weapon != null ? weapon.staminaRegen : 25;
    public virtual int BaseWeaponDamage => weapon != null ? weapon.weaponDamage : 20;
    public virtual int BaseDefence => weapon != null ? weapon.defence : 0;

    // Итоговые значения с учётом StatsModifier
    public int EffectiveDefence => BaseDefence + StatsModifier.bonusDefence;
    public int EffectiveMaxHP => BaseMaxHP + StatsModifier.bonusMaxHP;
    public int EffectiveMaxStamina => BaseMaxStamina + StatsModifier.bonusMaxStamina;
    public int EffectiveStaminaRegen => BaseStaminaRegen + StatsModifier.bonusStaminaRegen;
    public int BonusStaminaRegenBase => weapon != null ? weapon.bonusStaminaRegen : 10;
    public int EffectiveWeaponDamage => BaseWeaponDamage + StatsModifier.bonusDamage;

    /// <summary>
    /// A new list is built on every read. Each weapon entry is added count times, so an entry with
    /// count 3 appears three times, and the active skill cards follow.
    /// </summary>
    public List<CardData> CardPool
    {
        get
        {
            var pool = new List<CardData>();
            if (weapon != null)
                foreach (var entry in weapon.cardEntries)
                    for (int i = 0; i < entry.count; i++)
                        pool.Add(entry.cardData);
            pool.AddRange(skillLoadout.GetActiveCards());
            return pool;
        }
    }

    public bool IsAlive => currentHP > 0;

    protected Animator _animator;
    private BattleAnimationSignal _animSignal;
    private PassiveSkillHandler _passiveHandler;
    private BattleEventBus _bus;

    // ------------------------------------------------------------------ Animation API ---

    public Animator GetAnimator() => _animator;
    public BattleAnimationSignal GetAnimationSignal() => _animSignal;

    // ------------------------------------------------------------------ Lifecycle ---

    protected virtual void Awake()
    {
        _animator = GetComponentInChildren<Animator>();
        if (_animator != null)
        {
            // The signal is attached to the Animator's own object, because Unity delivers
            // animation events to components on that object.
            _animSignal = _animator.GetComponent<BattleAnimationSignal>();
            if (_animSignal == null)
                _animSignal = _animator.gameObject.AddComponent<BattleAnimationSignal>();
        }

        _passiveHandler = GetComponent<PassiveSkillHandler>();
        if (_passiveHandler == null)
            _passiveHandler = gameObject.AddComponent<PassiveSkillHandler>();

        // HP and stamina here use the base maxima only, and Initialize replaces them with
        // effective values.
        currentHP = BaseMaxHP;
        currentStamina = BaseMaxStamina;
    }

    public virtual void Initialize(BattleEventBus bus)
    {
        _bus = bus;
        // HP and stamina are zero and effects are cleared while the passive handler initializes.
        // EffectiveMaxHP and EffectiveMaxStamina are read only after that.
        currentHP = 0;
        currentStamina = 0;
        Effects.Clear();
        _passiveHandler.Initialize(this, bus, skillLoadout.GetPassives());
        currentHP = EffectiveMaxHP;
        currentStamina = EffectiveMaxStamina;
        OnHealthChanged();
        OnStaminaChanged();
    }

    /// <summary>Применить StatsModifier к текущим HP и стамине.</summary>
    public void ApplyStatsModifier()
    {
        currentHP = Mathf.Min(currentHP, EffectiveMaxHP);
        currentStamina = Mathf.Min(currentStamina, EffectiveMaxStamina);
    }

    public void Cleanup()
    {
        _passiveHandler.Cleanup();
    }

    // ------------------------------------------------------------------ Combat actions ---

    public void TakeDamage(int rawAmount, BattleEntity source = null)
    {
        // The defence passed on is base weapon defence plus effect bonuses, and damage is first
        // scaled by the amplifier product. For example, raw 20 with amplify 1.5 becomes 30 before
        // ApplyDamageReceived.
        int fromBase = BaseDefence;
        int fromEffects = Effects.GetBonusDefence();
        float ampMul = Effects.GetDamageAmplify();

        int withEffects = Mathf.RoundToInt(rawAmount * ampMul);
        int final = StatsModifier.ApplyDamageReceived(withEffects, fromBase + fromEffects);

        // HP never drops below 0.
        currentHP = Mathf.Max(0, currentHP - final);
        OnHealthChanged();
        _bus?.Raise(new DamagedEvent { Target = this, Source = source, Amount = final });

        // Fires on every hit that leaves HP at or below 30%, including the killing one. For
        // example, 30 of 100 HP gives 0.3 and fires.
        float pct = (float)currentHP / EffectiveMaxHP;
        if (pct <= 0.3f)
            _bus?.Raise(new LowHPEvent { Entity = this, HPPercent = pct });

        // A kill is reported only when a source is given.
        if (!IsAlive && source != null)
            _bus?.Raise(new KillEvent { Killer = source, Victim = this });
    }

    public void Heal(int amount)
    {
        // Healing never goes above EffectiveMaxHP.
        currentHP = Mathf.Min(EffectiveMaxHP, currentHP + amount);
        OnHealthChanged();
    }

    public bool SpendStamina(int baseCost)
    {
        // The check uses the modified cost. On a shortfall nothing changes and false is returned.
        int cost = StatsModifier.ApplyStaminaCost(baseCost);
        if (currentStamina < cost) return false;
        currentStamina -= cost;
        OnStaminaChanged();
        return true;
    }

    public void RegenStamina()
    {
        float divisor = Effects.GetStaminaRegenDivisor();
        // Regen is divided by the product of the debuff values and never drops below 1. For
        // example, 25 with a divisor of 2 gives 12.5, which Mathf.RoundToInt rounds to the even
        // 12.
        int regen = Mathf.Max(1, Mathf.RoundToInt(EffectiveStaminaRegen / divisor));
        currentStamina = Mathf.Min(EffectiveMaxStamina, currentStamina + regen);
        OnStaminaChanged();
    }

    public void PlayAnimation(string trigger)
    {
        if (_animator == null || string.IsNullOrEmpty(trigger)) return;
        // Direct play marks the signal busy and triggers at once without queuing, so reactive
        // triggers issued afterwards wait for its completion event.
        _animSignal?.MarkBusy();
        _animator.SetTrigger(trigger);
    }

    public void PlayReactiveAnimation(string trigger)
    {
        if (string.IsNullOrEmpty(trigger)) return;
        // Reactive triggers wait behind a busy animation, and without a signal they fire
        // immediately.
        if (_animSignal != null)
            _animSignal.PlayQueued(trigger);
        else
            _animator?.SetTrigger(trigger);
    }

    public void RaiseCardUsed(CardData card, int step)
    {
        _bus?.Raise(new CardUsedEvent { User = this, Card = card, Step = step });
    }

    /// <summary>Публичный вызов для пассивных навыков.</summary>
    public void NotifyHealthChanged() => OnHealthChanged();

    /// <summary>
    /// Empty hooks for subclasses, called after HP or stamina changes.
    /// </summary>
    protected virtual void OnHealthChanged() { }
    protected virtual void OnStaminaChanged() { }
}
