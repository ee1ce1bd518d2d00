/*
 * Widget tween for message popups: the Body child slides while the Blackout child fades. Show
 * fades in over Time and moves Body from PointStart to PointTarget, raising the open event when
 * the move ends. Hide fades out over Time × TimeFactor and moves Body to PointFinish, raising the
 * close event when the move ends.
 */
using UnityEngine;

public class TweenMessage : BaseWidgetTween
{
    private GameObject _blackout;

    public override void SetData(GameObject target, System.Action open, System.Action close)
    {
        // The base tween targets the Body child, not the whole popup.
        base.SetData(target.transform.Find("Body").gameObject, open, close);

        this._blackout = target.transform.Find("Blackout").gameObject;
    }

    public override void Show()
    {
        TweenManager.TweenAlphaStart(this._blackout, Time, 0f, 1f);
        this.Tween = TweenManager.TweenPositionStart(this.Target, this.Method, Time, this.PointStart, this.PointTarget);
        this.Tween.onFinished.Add(this.EventOpen);
    }

    public override void Hide()
    {
        TweenManager.TweenAlphaStart(this._blackout, Time * TimeFactor, 1f, 0f);
        this.Tween = TweenManager.TweenPositionStart(this.Target, this.Method, Time, this.PointFinish);
        this.Tween.onFinished.Add(this.EventClose);
    }

    public override void Destroy()
    {
        this._blackout = null;
        base.Destroy();
    }
}
