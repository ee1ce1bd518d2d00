/// <summary>
/// Candy glow mode
/// </summary>
public enum GlowMode
{
    Show,
    ShowAndBlink,
    Blink
}
