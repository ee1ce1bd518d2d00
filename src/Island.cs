/*
 * Map island that tracks its vertical extent and switches itself on or off depending on whether
 * the camera view reaches it.
 */
using UnityEngine;

public class Island : AdvancedGameBehaviour
{
	#region Fields

	public float BorderDelta;

	[SerializeField] 
	public Vector3[] LevelsPos;

	[SerializeField]
	public Vector3[] BonusesPos;

	[SerializeField]
	public Vector3[] LocksPos;

	private float _borderTop;
	private float _borderBottom;

	#endregion

	#region Mono

	private void Awake()
	{
		Height = GetComponentInChildren<MeshRenderer>().GetComponent<Renderer>().bounds.size.y - BorderDelta;
	}
	
	public void UpdateActive(float y)
	{
		var from = y - ViewHeight;
		var to = y + ViewHeight;

		// Active only if one edge of the view, y minus or plus ViewHeight, falls inside the
		// island: with y 1000 and ViewHeight 600, an island spanning 1500 to 2100 holds 1600 and
		// stays active.
		gameObject.SetActive((_borderBottom < to && _borderTop > to) || (_borderBottom < from && _borderTop > from));
	}

	#endregion

	#region Properties

	public Vector2 Position 
	{
		get { return transform.localPosition; }
		set
		{
			transform.localPosition = value;

			_borderBottom = transform.localPosition.y;
			_borderTop = _borderBottom + Height;
		}
	}

	public float ViewHeight { private get; set; }
	public float Height { get; private set; }

	#endregion
}
