/*
 * A component kept across scenes that restores lives as time passes. It recaches the count and
 * stamp on each UpdateLifesAction. Each frame below the maximum, it grants one life per full
 * elapsed period; for example, 65 minutes with a 30-minute period restores 2.
 */
using UnityEngine;

public class PlayerLifesUpdater : MonoBehaviour
{
	private System.DateTime _lastRestoreTime;
	private int _lifes;

	private void Awake()
	{
		DontDestroyOnLoad(this);
	}

	void Start()
	{
		PlayerLifes.UpdateLifesAction += UpdateLifes;
		UpdateLifes();
	}
	
	void OnDestroy()
	{
		PlayerLifes.UpdateLifesAction -= UpdateLifes;
	}

	void UpdateLifes()
	{
		_lifes = PlayerLifes.Lifes;
		_lastRestoreTime = PlayerLifes.LastLifesUpdateTime;
	}

	private void Update()
	{
		if (_lifes == PlayerLifes.LifesMax)
		{
			return;
		}

		var timeToRestore = PlayerLifes.OneLifeRestoreTime - (System.DateTime.Now - _lastRestoreTime);
		if (timeToRestore.TotalSeconds > 0)
		{
			return;
		}
		
		PlayerLifes.RestoreLifes((int)((System.DateTime.Now - _lastRestoreTime).TotalSeconds / PlayerLifes.OneLifeRestoreTime.TotalSeconds));
	}
}
