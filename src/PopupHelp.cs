/*
 * Three-page help popup with a scroll controller. Init places the body at a per-resolution start
 * position for its tween, creates one ScrollPoint per page and sets up paging. Translate fills in
 * the title and the three page texts.
 */
using UnityEngine;

public class PopupHelp : BasePopup
{
	private const int PageCount = 3;

	private ScrollController _scrollControllerLevels;

	protected override void Init()
	{
		base.Init();
		Transform transform = Body.transform.Find("Body");
		Vector3 localPosition = ConstantsForResolution.MixingStartPosition[GUIResolution.ResolutionIndex];
		transform.GetComponent<TweenPosition>().from = localPosition;
		transform.localPosition = localPosition;
		CreateGroup<ScrollPoint>(3);
		_scrollControllerLevels = Body.GetComponentInChildren<ScrollController>();
		// Pages are indexed 0 to 2, which covers the three pages.
		_scrollControllerLevels.MaxIndex = 2;
		_scrollControllerLevels.ContentController.transform.localPosition = new Vector3(1000f, 0f, 0f);
	}

	protected override void Translate(IEvent @event = null)
	{
		Labels["PopupName"].text = Translator.Translate("helpPopupName");
		Labels["Message1"].text = Translator.Translate("helpMessage1");
		Labels["Message2"].text = Translator.Translate("helpMessage2");
		Labels["Message3"].text = Translator.Translate("helpMessage3");
	}

	protected override void OnClick()
	{
		string name = UIButton.current.name;
		if (name == "Close")
		{
			Manager.HideWidget<PopupHelp>();
		}
	}
}
