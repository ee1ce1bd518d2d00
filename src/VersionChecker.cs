using System;
using System.Collections;
using UnityEngine;

public class VersionChecker : MonoBehaviour
{
	public string VersionFileUrl
	{
		get
		{
			#if UNITY_IPHONE
			return IosVersionFileUrl;
			#endif
			return AndroidVersionFileUrl;
		}
	}
	
	public string IosVersionFileUrl;
	public string AndroidVersionFileUrl;
	public float DeltaVersionToForceUpdate;
	
	public float ShowDialogDelay;

	private static float _currentVersion = -1;
	public static float CurrentVersion
	{
		get
		{
			return _currentVersion;
		}
	}

	private static float _availableVersion = -1;
	public static float AvailableVersion
	{
		get
		{
			return _availableVersion;
		}
	}

	private float ParseVerstionToFloat(string str)
	{
		float result = 0;
		try
		{
			var arr = str.Split('.');
			for (int i = 0; i < arr.Length; i++)
			{
				result += float.Parse(arr[i]) / Mathf.Pow(1000, i);
			}
		}
		catch(Exception ex)
		{
			Debug.LogException(ex);
		}
			
		return result;
	}
	
	IEnumerator Start()
	{
		var www = new WWW(VersionFileUrl);

		yield return www;

		_availableVersion = ParseVerstionToFloat(www.text);
		_currentVersion = ParseVerstionToFloat(TrackedBundleVersion.current.version);
		
		Debug.Log("Market version = " + _availableVersion + " Current version = " + _currentVersion);
		
		if(_availableVersion > _currentVersion)
		{
			ShowUpdateDialog();
		}
	}
	
	private void ShowUpdateDialog()
	{
		TaskManager.Instance.AddTask(new RunActionTask(() =>
			{
				PopupCheckVersion.Show((_availableVersion - _currentVersion >= DeltaVersionToForceUpdate) ? VersionType.Critical : VersionType.Update);
			}), ShowDialogDelay);
	}

}
