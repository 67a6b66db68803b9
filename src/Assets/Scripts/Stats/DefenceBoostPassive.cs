/*
 * Passive that adds Data.value, truncated to int, to bonus defence, so 4.9 adds 4. It needs no
 * event subscriptions.
 */
using UnityEngine;

public class DefenceBoostPassive : IPassiveEffect
{
    public PassiveSkillData Data { get; }

    public DefenceBoostPassive(PassiveSkillData d) { Data = d; }

    public void Initialize(BattleEntity owner, StatsModifier m) => m.bonusDefence += (int)Data.value;

    public void Subscribe(BattleEntity owner, BattleEventBus bus) { }
    public void Unsubscribe(BattleEventBus bus) { }
}
