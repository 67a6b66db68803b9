/// <summary>
/// Lists the two battle phases: player selection and resolution.
/// </summary>
public enum BattlePhase
{
    PlayerSelection,
    Resolution
}
