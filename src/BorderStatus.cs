/// <summary>
/// Define filler border status
/// </summary>
public enum BorderStatus
{
    /// <summary>
    /// ConerInnerDouble covers a corner that is inner on both sides.
    /// </summary>
    Linear,
    CornerOuter,
    ConerInner,
    ConerInnerDouble
}
