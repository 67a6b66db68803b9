/*
 * Passive that adds Data.value, truncated to int, to bonus max stamina, so 7.8 adds 7. It needs no
 * event subscriptions.
 */
using UnityEngine;

public class StaminaBoostPassive : IPassiveEffect
{
    public PassiveSkillData Data { get; }

    public StaminaBoostPassive(PassiveSkillData d) { Data = d; }

    public void Initialize(BattleEntity owner, StatsModifier m) => m.bonusMaxStamina += (int)Data.value;

    public void Subscribe(BattleEntity owner, BattleEventBus bus) { }
    public void Unsubscribe(BattleEventBus bus) { }
}
