/// <summary>
/// Pairs a target type with its count value.
/// </summary>
public struct Target
{
    public TargetType Type;
    public int Value;

    public Target(TargetType type, int value)
    {
        Type = type;
        Value = value;
    }
}
