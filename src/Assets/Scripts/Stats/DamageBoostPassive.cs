/*
 * Passive that adds Data.value percent to the damage multiplier when initialized, so a value of 15
 * adds 0.15. It uses no battle events.
 */
using UnityEngine;

public class DamageBoostPassive : IPassiveEffect
{
    public PassiveSkillData Data { get; }

    public DamageBoostPassive(PassiveSkillData d) { Data = d; }

    public void Initialize(BattleEntity owner, StatsModifier m) => m.damageMult += Data.value / 100f;

    public void Subscribe(BattleEntity owner, BattleEventBus bus) { }
    public void Unsubscribe(BattleEventBus bus) { }
}
