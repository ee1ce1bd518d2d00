/// <summary>
/// The candy at FirstIndex is merged onto the one at SecondIndex.
/// </summary>
public class AggregateCandiesCommand : ICommand
{
    public readonly Index2D FirstIndex;
    public readonly Index2D SecondIndex;

    public AggregateCandiesCommand(Index2D first, Index2D second)
    {
        FirstIndex = first;
        SecondIndex = second;
    }
}
