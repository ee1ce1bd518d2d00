/// <summary>
/// A blocked cell with nothing beyond the shared blocked behaviour.
/// </summary>
public class PopcornPecsCell : BaseBlockedCell
{
}
