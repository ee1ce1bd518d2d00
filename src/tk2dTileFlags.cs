/// <summary>
/// Flip and rotation flags in bits 24 to 26, combined with OR, e.g. FlipX | Rot90 = 0x05000000,
/// with None at zero.
/// </summary>
[System.Flags]
public enum tk2dTileFlags
{
    None = 0,
    FlipX = 0x01000000,
    FlipY = 0x02000000,
    Rot90 = 0x04000000,
}
