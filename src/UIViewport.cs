using UnityEngine;

/// <summary>
/// This script can be used to ensure that the camera scaled by the screen always shows the specified WORLD space edges.
/// Works great for background images that need to take up the entire screen regardless of the resolution.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	/// <summary>
	/// Camera used to find the screen position of the edge transforms.
	/// </summary>

	public Camera sourceCamera;

	/// <summary>
	/// Top-left edge transform that will be filling the screen.
	/// </summary>

	public Transform topLeft;

	/// <summary>
	/// Bottom-right edge transform that will be filling the screen.
	/// </summary>

	public Transform bottomRight;

	/// <summary>
	/// Orthographic size of the camera when the viewport covers the full screen height.
	/// </summary>

	public float fullSize = 1f;

	Camera mCam;

	void Start ()
	{
		mCam = GetComponent<Camera>();
		// LateUpdate reads sourceCamera, so the main camera is the fallback.
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	/// <summary>
	/// LateUpdate runs after every Update, so the edge transforms have already moved this frame.
	/// </summary>
	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);

			// The rect is in viewport units (0 to 1), running from the top-left edge across to the
			// bottom-right edge. For example, tl.x = 100 and br.x = 500 on a 1000 px wide screen
			// give x = 0.1 and width = 0.4.
			Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height, (br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);

			// The orthographic size shrinks with the rect height, so world units per pixel stay
			// the same as at full screen. A height of 0.5 gives half of fullSize.
			float orthoSize = fullSize * rect.height;

			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != orthoSize) mCam.orthographicSize = orthoSize;
		}
	}
}
