/*
 * Sends an iOS purchase receipt to the payment-check endpoint and maps the server's "status"
 * string onto PaymentsStatus. Execute builds the form at call time. OnComplete calls the error
 * callback for error-like replies or replies without "status". Otherwise it calls the response
 * callback, with Undefined for an unrecognised status.
 */
using System;
using UnityEngine;

public class CheckPaymentIosRequest : IRemoteRequest
{
    private Action<PaymentsStatus> _onResponse;
    private Action _onError;
    private string _receipt;

    public CheckPaymentIosRequest(string receipt, Action<PaymentsStatus> onResponse, Action onError)
    {
        _onResponse = onResponse;
        _onError = onError;
        _receipt = receipt;
    }

    public void Execute()
    {
        var form = new WWWForm();
        form.AddField("receipt", _receipt);

        // The user id is read when Execute runs, not when the request is constructed. The field is
        // left out entirely when no id is known.
        string userId = SocialNetwork.Get.UserId;
        if (!string.IsNullOrEmpty(userId))
            form.AddField("userId", userId);

        var www = new WWWRequestTask(RemoteSettings.CheckIosPaymentRequestURL, form, OnComplete);
        TaskManager.Instance.AddTask(www);
    }

    private void OnComplete(string result)
    {
        DebugUtils.Log("Check ios payment server response: " + result, DebugLevel.Debug);
        // A reply that passes the generic error checks still needs the text "status" before it is
        // decoded.
        if (RequestHelper.IsErrorResponse(result) ||
            !result.Contains("status"))
        {
            Debug.LogError("Check ios payment error: " + RequestHelper.GetResponseErrorCode(result) + " \n\n Response: " + result);
            if (_onError != null)
                _onError();
            return;
        }
        var decoded = JsonUtils.ForceGetHashtable(JSON.JsonDecode(result));

        string statusString = decoded["status"].ToString();
        PaymentsStatus status = PaymentsStatus.Undefined;
        // For example "dup" becomes Duplicate. Any other string logs an error and leaves status as
        // Undefined, which is still passed to the response callback.
        switch (statusString)
        {
            case "success":
                status = PaymentsStatus.Success;
                break;
            case "fail":
                status = PaymentsStatus.Fail;
                break;
            case "dup":
                status = PaymentsStatus.Duplicate;
                break;
            case "invalid":
                status = PaymentsStatus.Invalid;
                break;
            default:
                Debug.LogError("Can't parse payment status");
                break;
        }
        _onResponse(status);
    }
}
