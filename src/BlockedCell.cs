/// <summary>
/// A concrete blocked cell adding nothing to the shared blocked behaviour.
/// </summary>
public class BlockedCell : BaseBlockedCell
 {
 }
