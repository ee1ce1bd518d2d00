using UnityEngine;

public class PauseOnSuspend : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	/// <summary>
	/// Opens the pause popup only when the app goes into the background, the game is not already
	/// paused and no tutorial is on screen.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		if ( pauseStatus == true 
		    && PauseController.Paused == false 
		    && TutorManager.Instance.IsTutorShow == false)
			WindowManager.Instance.ShowWidget<PopupPause> ();
	}
}
