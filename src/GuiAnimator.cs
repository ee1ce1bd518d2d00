/*
 * Base for GUI animation steps that carry an index, a delay, a direction and a type. Play stores
 * the callback and builds the OnFinish delegate that subclasses hook to the finish event. Finish
 * invokes the callback, then clears both.
 */
using System;

public abstract class GuiAnimator : AdvancedGameBehaviour
{
    public int Index;
    public float Delay;
    public AnimationOrTween.Direction Direction;
    public GuiAnimationType Type;

    protected EventDelegate OnFinish;

    protected Action<GuiAnimator> _callback;

    public virtual void Play(Action<GuiAnimator> callback = null)
    {
        _callback = callback;
        OnFinish = new EventDelegate(Finish);
    }

    protected virtual void Finish()
    {
        if (_callback != null)
            _callback(this);

        OnFinish.Clear();
        OnFinish = null;
        _callback = null;
    }
}
