using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Держит эффекты пассивных навыков владельца на время боя.
/// BattleEntity добавляет компонент сам; Initialize в начале боя, Cleanup в конце.
/// </summary>
public class PassiveSkillHandler : MonoBehaviour
{
    private readonly List<IPassiveEffect> _effects = new List<IPassiveEffect>();
    private BattleEventBus _bus;

    public void Initialize(BattleEntity owner, BattleEventBus bus, IEnumerable<PassiveSkillData> passives)
    {
        // Эффекты прошлого боя больше не действуют
        Cleanup();
        _bus = bus;

        foreach (PassiveSkillData data in passives)
        {
            IPassiveEffect effect = Create(data);
            if (effect == null)
            {
                Debug.LogWarning($"[PassiveSkillHandler] Нет реализации для {data.effectType} ({data.name}) — пропущено.");
                continue;
            }

            effect.Initialize(owner, owner.StatsModifier);
            effect.Subscribe(owner, bus);
            _effects.Add(effect);
            Debug.Log($"[PassiveSkillHandler] {owner.gameObject.name}: пассивка {data.effectType} ({data.value})");
        }
    }

    public void Cleanup()
    {
        foreach (IPassiveEffect effect in _effects)
            effect.Unsubscribe(_bus);

        _effects.Clear();
    }

    private static IPassiveEffect Create(PassiveSkillData data) => data.effectType switch
    {
        PassiveEffectType.DamageBoost  => new DamageBoostPassive(data),
        PassiveEffectType.DefenceBoost => new DefenceBoostPassive(data),
        PassiveEffectType.StaminaBoost => new StaminaBoostPassive(data),
        _                              => null
    };
}
