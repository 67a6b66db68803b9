/// <summary>
/// Names the seven card kinds, from Attack through SecondWind.
/// </summary>
public enum CardType
{
    Attack,
    Dodge,
    Parry,
    Block,
    Feint,
    AllIn,
    SecondWind
}
