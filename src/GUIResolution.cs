/*
 * Chooses the supported aspect ratio closest to the screen's and exposes its position as a static
 * index that the layout components read in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUIResolution : MonoBehaviour
{
	/// <summary>
	/// Keys are width/height ratios, and values are the heights returned for the chosen ratio.
	/// </summary>
	private static readonly List<KeyValuePair<float, int>> _maximumHeight = new List<KeyValuePair<float, int>>
	{
		new KeyValuePair<float, int>(0.6666667f, 960),
		new KeyValuePair<float, int>(0.75f, 2048),
		new KeyValuePair<float, int>(0.6f, 1280),
		new KeyValuePair<float, int>(0.5625f, 1136),
		new KeyValuePair<float, int>(0.625f, 2560)
	};
	public static int ResolutionIndex;
	public int Index;

	/// <summary>
	/// Keeps the first key with the smallest difference from the screen ratio; for example,
	/// 1080x1920 gives 0.5625, an exact match at index 3, which returns 1136.
	/// </summary>
	public static int ResetHeight()
	{
		float num = (float)Screen.width / (float)Screen.height;
		float num2 = Mathf.Abs(_maximumHeight[0].Key - num);
		ResolutionIndex = 0;
		for (int i = 1; i < _maximumHeight.Count; i++)
		{
			float num3 = Mathf.Abs(_maximumHeight[i].Key - num);
			if (num2 > num3)
			{
				num2 = num3;
				ResolutionIndex = i;
			}
		}
		return _maximumHeight[ResolutionIndex].Value;
	}
}
