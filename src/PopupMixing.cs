/*
 * Shows the mixing notice, placed and animated from a start position chosen by screen resolution.
 * The popup reports itself as not pausable.
 */
using UnityEngine;

public class PopupMixing : BasePopup
{
    protected override void Init()
    {
        base.Init();

        Transform body = Body.transform.Find("Body");
        Vector3 resolution = ConstantsForResolution.MixingStartPosition[GUIResolution.ResolutionIndex];
        body.GetComponent<TweenPosition>().from = resolution;
        body.localPosition = resolution;
    }

    protected override void Translate(IEvent @event = null)
    {
        Labels["PopupName"].text = Translator.Translate("mixingPopupName");
        Labels["Message"].text = Translator.Translate("mixingMessage");
    }

    /// <summary>
    /// Returning false marks this popup as one that does not pause the game.
    /// </summary>
    protected override bool IsPausable
    {
        get { return false; }
    }
}
