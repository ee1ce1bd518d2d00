/*
 * Template for signed server requests. Subclasses supply the URL, controller, method name, extra
 * parameters and response handler, and Execute assembles the form and queues the call.
 */
using System;
using UnityEngine;

public abstract class BaseRemoteRequest : IRemoteRequest
{
    protected abstract string ServerUrl { get; }
    protected abstract string Controller { get; }
    protected abstract string Method { get; }
    protected abstract void MakeRequest(RequestParams form);
    protected abstract void OnComplete(string result);

    public virtual void Execute()
    {
        var form = new RequestParams();
        PostRequestBuilder.AddGeneralParamsToForm(form, Controller, Method);
        MakeRequest(form);
        // The signature step runs after MakeRequest, so it sees the form with every general and
        // subclass field already added.
        PostRequestBuilder.AddSigKeyToForm(form);
        var www = new WWWRequestTask(ServerUrl, form, OnComplete);
        TaskManager.Instance.AddTask(www);
    }

    protected bool CheckResponseIsError(string result, Action errorCallback)
    {
        // A reply counts as an error if it is empty, contains "error" anywhere (even inside a
        // value), or does not start with "{".
        if (string.IsNullOrEmpty(result) ||
            result.Contains("error") ||
            !result.StartsWith("{"))
        {
            Debug.LogWarning("Synchroinisation error: " + result);
            if (errorCallback != null)
                errorCallback();
            return true;
        }
        return false;
    }
}
