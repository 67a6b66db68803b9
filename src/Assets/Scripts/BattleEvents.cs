/// <summary>
/// As structs, these payloads are copied on each by-value pass, so a handler's edits never reach
/// the publisher.
/// </summary>
public struct DamagedEvent
{
    public BattleEntity Target;
    public BattleEntity Source;  // 누가 줬는지 (Thorns 판정에 필요)
    public int Amount;
}

public struct LowHPEvent
{
    public BattleEntity Entity;
    public float HPPercent;      // 0~1
}

public struct CardUsedEvent
{
    public BattleEntity User;
    public CardData Card;
    public int Step;             // 이번 턴에서 몇 번째 카드인지 (Momentum 판정용)
}

public struct KillEvent
{
    public BattleEntity Killer;
    public BattleEntity Victim;
}

public struct RoundEndEvent
{
    public int Round;
}

public struct RoundStartEvent
{
    public int Round;
}
