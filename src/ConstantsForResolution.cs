/*
 * Static per-resolution position and size tables, each holding five entries indexed by
 * GUIResolution.ResolutionIndex, so entry order must match the aspect-ratio table there.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConstantsForResolution
{
	/// <summary>
	/// These lists are public, static and mutable, so any change is seen by every reader for the
	/// rest of the session.
	/// </summary>
	public static List<Vector3> CloudFinishPosition = new List<Vector3>
	{
		new Vector3(0f, -360f, 0f),
		new Vector3(0f, -1050f, 0f),
		new Vector3(0f, -760f, 0f),
		new Vector3(0f, -420f, 0f),
		new Vector3(0f, -1600f, 0f)
	};
	/// <summary>
	/// Options start offsets are horizontal, while the mixing and game start offsets are vertical.
	/// </summary>
	public static List<Vector3> OptionsStartPosition = new List<Vector3>
	{
		new Vector3(-800f, 0f, 0f),
		new Vector3(-1600f, 0f, 0f),
		new Vector3(-1030f, 0f, 0f),
		new Vector3(-930f, 0f, 0f),
		new Vector3(-2050f, 0f, 0f)
	};
	public static List<Vector3> MixingStartPosition = new List<Vector3>
	{
		new Vector3(0f, 1250f, 0f),
		new Vector3(0f, 2300f, 0f),
		new Vector3(0f, 1800f, 0f),
		new Vector3(0f, 1700f, 0f),
		new Vector3(0f, 3500f, 0f)
	};
	public static List<Vector3> GameStartPosition = new List<Vector3>
	{
		new Vector3(0f, 200f, 0f),
		new Vector3(0f, 400f, 0f),
		new Vector3(0f, 300f, 0f),
		new Vector3(0f, 300f, 0f),
		new Vector3(0f, 500f, 0f)
	};
	/// <summary>
	/// Every mask size is square, with equal x and y.
	/// </summary>
	public static List<Vector2> TutorMaskSize = new List<Vector2>
	{
		new Vector2(100f, 100f),
		new Vector2(212f, 212f),
		new Vector2(135f, 135f),
		new Vector2(120f, 120f),
		new Vector2(265f, 265f)
	};
}
