/// <summary>
/// Define border quarter
/// </summary>
public enum BorderQuarter
{
    First,
    Second,
    Third,
    Fourth
}
