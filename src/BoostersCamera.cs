/*
 * Shows a single booster camera object only while at least one render target is registered. Static
 * fields point at the instance set in Awake, so the static methods need that Awake to have run,
 * and the camera starts hidden. IncreaseRenderTarget shows the camera on the first target;
 * DecreaseRenderTarget hides it when the count reaches zero.
 */
using UnityEngine;

public class BoostersCamera : MonoBehaviour
{
	private static GameObject _cameraObj;

    private static BoostersCamera _boostersCamera;
    private int _renderTargets;

    void Awake ()
	{
		_cameraObj = gameObject;
        _boostersCamera = this;

		Hide ();
	}

    void OnDestroy()
    {
        _cameraObj = null;
        _boostersCamera = null;
    }

	public static void IncreaseRenderTarget()
    {
        _boostersCamera._renderTargets++;

        if (_boostersCamera._renderTargets == 1)
        {
            Show();
        }
    }

    public static void DecreaseRenderTarget()
    {
        _boostersCamera._renderTargets--;
        // The count is clamped at 0, so an extra decrease cannot push it negative and hold back
        // Show on the next increase.
        if (_boostersCamera._renderTargets <= 0)
        {
            _boostersCamera._renderTargets = 0;
            Hide();
        }
    }

	public static void Show ()
	{
		_cameraObj.SetActive (true);
	}

	public static void Hide ()
	{
		_cameraObj.SetActive (false);
	}
}
