/*
 * Holds one validation request from Validate until a subclass reports the outcome. Subclasses call
 * base.Validate first, then exactly one of OnSuccessPayment or OnErrorPayment. These raise
 * OnSuccess or OnError with the request and then clear it.
 */
using System;
using UnityEngine;

public class BaseValidator : IValidator
{
    public event Action<ValidateItem> OnSuccess;
    public event Action<ValidateItem> OnError;
    
    private ValidateItem _validateData;

    public virtual void Validate(string productId, string keyForValidate, string responseJson = "") {
        Debug.LogFormat("{0} receipt {1}", productId, keyForValidate);
        _validateData = new ValidateItem(productId, keyForValidate, responseJson);
    }

    protected void OnSuccessPayment(bool result) {
        // A false result is sent to OnError instead.
        if (result) {
            OnSuccess.SafeInvoke(_validateData);
        }
        else {
            OnError.SafeInvoke(_validateData);
        }
        
        _validateData = null;
    }

    protected void OnErrorPayment(string s) {
        Debug.LogError(s);
        OnError.SafeInvoke(_validateData);
        
        _validateData = null;
    }
}
