// 패시브 스킬 효과: 스탯 보정 초기화 및 전투 이벤트 구독
public interface IPassiveEffect
{
    PassiveSkillData Data { get; }

    void Initialize(BattleEntity owner, StatsModifier modifier);

    void Subscribe(BattleEntity owner, BattleEventBus bus);

    /// <summary>
    /// No owner is passed here, so implementations must keep what Subscribe registered.
    /// </summary>
    void Unsubscribe(BattleEventBus bus);
}
