// Shared by the service stand-ins (Facebook, AWS, Unity IAP, Unity Ads): like the real SDKs they answer
// later, on the main thread, from a hidden object's Update (created on first use, kept across scenes).
using System;
using System.Collections.Generic;
using UnityEngine;

internal static class ServiceCallbacks
{
    static ServiceCallbackRunner runner;
    static readonly List<Action> queue = new List<Action>();

    internal static void Post(Action action)
    {
        if (runner == null)
        {
            queue.Clear();
            var go = new GameObject("[ServiceCallbacks]");
            UnityEngine.Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<ServiceCallbackRunner>();
        }
        queue.Add(action);
    }

    internal static void RunQueued()
    {
        var due = queue.ToArray();
        queue.Clear();
        foreach (var action in due)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}

internal class ServiceCallbackRunner : MonoBehaviour
{
    void Update()
    {
        ServiceCallbacks.RunQueued();
    }
}
