/*
 * On Awake, sets the top anchor's relative factor of an attached UISprite from the x of the Size
 * entry at the current resolution index; y is not used.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnchorSizeConfigure : MonoBehaviour
{
	public List<LayoutPair> Size = new List<LayoutPair>
	{
		new LayoutPair(Layout._2X3),
		new LayoutPair(Layout._3X4),
		new LayoutPair(Layout._3X5),
		new LayoutPair(Layout._9X16),
		new LayoutPair(Layout._10X16)
	};

	private void Awake()
	{
		UISprite component = GetComponent<UISprite>();
		if (!(component == null))
		{
			component.topAnchor.relative = Size[GUIResolution.ResolutionIndex].Value.x;
		}
	}
}
