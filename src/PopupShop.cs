/*
 * Builds the shop's paged slider at init by cloning a template page for every 25 items, filling
 * each page with shop parts and then destroying the template.
 */
using UnityEngine;

public class PopupShop : BasePopup
{
	protected override void Init ()
	{
		base.Init ();

		int fullCount = 72;
		int limitInPanel = 25;
		// 72 items at 25 per page give three pages holding 25, 25 and 22.
		float partCount = Mathf.Ceil (fullCount / (float)limitInPanel);

		GameObject sliderBody = Body.GetComponentInChildren<UICenterOnChild> ().gameObject;
		var item = sliderBody.transform.GetChild (0).gameObject;

		for (int i = 0; i < partCount; i++) {
			var child = NGUITools.AddChild (sliderBody, item);
			child.name = i.ToString ();
			CreateGroup<PartShop> (child, fullCount > limitInPanel ? limitInPanel : fullCount);
			fullCount -= limitInPanel;
		}
		sliderBody.GetComponentInChildren<UICenterOnChild> ().Recenter ();
        NGUITools.Destroy (item);
	}

	protected override void OnClick ()
	{
		var btn = UIButton.current.name;
		if (btn == "Close")
            Manager.HideWidget<PopupShop>();
	}
}
