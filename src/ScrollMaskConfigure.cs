/*
 * On Awake, sets the UIPanel clip rectangle from the Size entry at the resolution index: x, y and
 * z follow a zero first argument to SetRect, and w becomes the clip softness along the scroll
 * axis.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScrollMaskConfigure : MonoBehaviour
{
	public bool IsHorizontal;
	public List<Vector4> Size = new List<Vector4>
	{
		default(Vector4),
		default(Vector4),
		default(Vector4),
		default(Vector4),
		default(Vector4)
	};

	private void Awake()
	{
		UIPanel component = GetComponent<UIPanel>();
		Vector4 vector = Size[GUIResolution.ResolutionIndex];
		component.SetRect(0f, vector.x, vector.y, vector.z);
		component.clipSoftness = (IsHorizontal ? new Vector2(vector.w, 0f) : new Vector2(0f, vector.w));
	}
}
