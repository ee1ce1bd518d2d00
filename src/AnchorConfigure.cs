/*
 * Applies a per-resolution scale, anchor offset or local position, and sprite size once on Awake.
 * Each value is looked up in its list by GUIResolution.ResolutionIndex, so that index must be set
 * before this component awakes. Each list needs an entry at every index the resolution table can
 * return, or the lookup throws.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnchorConfigure : MonoBehaviour
{
	public bool RunOnlyOnce = true;
	public List<LayoutPair> Size = new List<LayoutPair>
	{
		new LayoutPair(Layout._2X3),
		new LayoutPair(Layout._3X4),
		new LayoutPair(Layout._3X5),
		new LayoutPair(Layout._9X16),
		new LayoutPair(Layout._10X16)
	};
	public List<LayoutPair> Scale = new List<LayoutPair>
	{
		new LayoutPair(Layout._2X3, new Vector2(1f, 1f)),
		new LayoutPair(Layout._3X4, new Vector2(1f, 1f)),
		new LayoutPair(Layout._3X5, new Vector2(1f, 1f)),
		new LayoutPair(Layout._9X16, new Vector2(1f, 1f)),
		new LayoutPair(Layout._10X16, new Vector2(1f, 1f))
	};
	public List<LayoutPair> Position = new List<LayoutPair>
	{
		new LayoutPair(Layout._2X3),
		new LayoutPair(Layout._3X4),
		new LayoutPair(Layout._3X5),
		new LayoutPair(Layout._9X16),
		new LayoutPair(Layout._10X16)
	};

	private void Awake()
	{
		Transform transform = base.transform;
		// Scale is written only when x or y differs from the stored entry.
		if (transform.localScale.x != Scale[GUIResolution.ResolutionIndex].Value.x || transform.localScale.y != Scale[GUIResolution.ResolutionIndex].Value.y)
		{
			transform.localScale = Scale[GUIResolution.ResolutionIndex].Value;
		}
		UIAnchor anchor = GetComponent<UIAnchor>();
		if (anchor != null)
		{
			// With a UIAnchor present, the Position entry becomes its relative offset, even when
			// zero, and the anchor is enabled so the offset is applied.
			anchor.relativeOffset = Position[GUIResolution.ResolutionIndex].Value;
			anchor.enabled = true;
		}
		// Without an anchor, a non-zero Position becomes the local position, while (0,0) leaves
		// the placement set in the scene untouched.
		if (Position[GUIResolution.ResolutionIndex].Value.x != 0f || Position[GUIResolution.ResolutionIndex].Value.y != 0f)
		{
			if (anchor == null)
			{
				transform.localPosition = Position[GUIResolution.ResolutionIndex].Value;
			}
		}
		UISprite sprite = GetComponent<UISprite>();
		if (sprite == null)
		{
			return;
		}
		// Width is written for Free or BasedOnWidth, and height for Free or BasedOnHeight, so
		// under an aspect lock only the driving side changes; Size values are truncated to int, so
		// 120.7 becomes 120.
		if (sprite.keepAspectRatio == UIWidget.AspectRatioSource.Free || sprite.keepAspectRatio == UIWidget.AspectRatioSource.BasedOnWidth)
		{
			sprite.width = (int)Size[GUIResolution.ResolutionIndex].Value.x;
		}
		if (sprite.keepAspectRatio == UIWidget.AspectRatioSource.Free || sprite.keepAspectRatio == UIWidget.AspectRatioSource.BasedOnHeight)
		{
			sprite.height = (int)Size[GUIResolution.ResolutionIndex].Value.y;
		}
	}
}
