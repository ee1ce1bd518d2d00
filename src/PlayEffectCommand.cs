/// <summary>
/// Command requesting one of a fixed set of blow effects at a field index, with a timeout
/// defaulting to zero.
/// </summary>
public class PlayEffectCommand : ICommand
{
    public enum Effects
    {
        CrossBlow,
        DoubleCrossBlow,
        TwistVerticalBlow,
        TwistHorisontalBlow,
        DoubleTwistBlow,
        CrossTwistBlow
    }

    public Effects EffectToPlay;
    public Index2D FieldIndex;
    public float Timeout;

    public PlayEffectCommand(Effects effectToPlay, Index2D fieldIndex, float timeout = 0.0f)
    {
        EffectToPlay = effectToPlay;
        FieldIndex = fieldIndex;
        Timeout = timeout;
    }
}
