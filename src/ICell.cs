/// <summary>
/// Cell model that stacks child cells, adding them, finding them by runtime type and destroying the
/// last one or one by type; its flags tell field logic whether a candy may sit, act or be destroyed
/// there.
/// </summary>
public interface ICell
{
    bool IsAvailableForCandy { get; }
    bool IsLockedForActions { get; }
    bool DestroyFromAroundMatches { get; }
    bool CandyIsDisabled { get; }
    bool IsDestructable { get; }
    int ChangeStateIndex { get; set; }
    int DepthLevel { get; }
    ICell GetChild { get; }
    ICell FindChild(System.Type type);
    void AddChild(ICell cell);
    ICell DestroyLastChild();
    ICell DestroyChild(System.Type type);
}
