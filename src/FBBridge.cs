/*
 * Keeps one Facebook login helper alive across scene loads and exposes a static login call.
 * Authorize needs an awakened instance. An empty Requirements list sends null permissions.
 * LoginCallback reports FB.IsLoggedIn after the SDK responds.
 */
using System;
using UnityEngine;
using Facebook.Unity;

public class FBBridge : MonoBehaviour {

    public static event Action<bool> LoginCallback;		//sucsess - logined

    public string[] Requirements;

    static FBBridge _instance;

	private void Awake()
    {
        if (_instance != null)
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);
        _instance = this;
    }

    public static void Authorize()
    {
        FB.LogInWithReadPermissions(_instance.Requirements.Length == 0 ? null : _instance.Requirements, OnAuthorized);
    }

    static void OnAuthorized(ILoginResult result)
    {
        if (LoginCallback != null)
            LoginCallback(FB.IsLoggedIn);
    }
}
