// CardInstance.cs
public class CardInstance
{
    public CardData Data { get; }
    public int      Index { get; }   // позиция в колоде (для совместимости)
    /// <summary>
    /// Immutable pair of card data and its deck index.
    /// </summary>
    public CardInstance(CardData data, int index) { Data = data; Index = index; }
}
