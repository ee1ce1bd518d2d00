/// <summary>
/// Touch state that processes input for a candy or booster control and returns GameTouchInfo.
/// </summary>
public interface ITouchControlState
{
	GameTouchInfo Processing( TouchContolType type );
}
