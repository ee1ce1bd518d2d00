/*
 * Validates a store product's receipt. The receipt JSON is parsed into a UnifiedReceipt, and its
 * Payload is parsed into json and signature, which go to one shared validator. That validator's
 * success and error events forward to the latest caller's callback with the stored receipt and
 * signature.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.Purchasing;

public class ValidatorService
{
    static BaseValidator validator;

    static event Action<bool, string, string> OnComplete;
    static string signature;
    static string receipt;

    public static void ValidateProduct(Product product, Action<bool, string, string> result) {
        // The validator is created and subscribed once, so handlers are never attached twice.
        if (validator == null) {
            validator = ValidatorFactory.GetValidator();
            validator.OnError += ValidatorOnOnError;
            validator.OnSuccess += ValidatorOnOnSuccess;
        }

        OnComplete = null;
        // Only the newest callback is kept; an earlier one gets no later results.
        OnComplete = result;
        Debug.LogFormat("product id : {0}", product.definition.id);
        Debug.LogFormat("product receipt : {0}", product.receipt);
        UnifiedReceipt receiptResponse = JsonUtility.FromJson<UnifiedReceipt>(product.receipt);

        try {
            if (validator != null) {
                Debug.Log("call validator method");
                
                try {
                    AndroidPayloadResponse androidPayloadResponse = JsonUtility.FromJson<AndroidPayloadResponse>(receiptResponse.Payload);
                    validator.Validate(product.definition.id, androidPayloadResponse.signature, androidPayloadResponse.json);  
                    receipt = androidPayloadResponse.json;
                    signature = androidPayloadResponse.signature;
                }
                catch (Exception e) {
                    // A parse or validation exception is only logged, and this path does not call
                    // the callback.
                    Debug.LogError(e);
                }
            }
            else {
                Debug.LogError(@"Validator is not created!!!");
            }
        }
        catch (Exception E) {
            Debug.LogError(E.StackTrace);
        }
    }

    private static void ValidatorOnOnSuccess(ValidateItem validateItem) {
        // Reports success with the receipt and signature fields as last stored.
        OnComplete.SafeInvoke(true, receipt, signature);
    }

    private static void ValidatorOnOnError(ValidateItem validateItem) {
        OnComplete.SafeInvoke(false, receipt, signature);
    }

    class AndroidPayloadResponse
    {
        public string json;
        public string signature;
    }
}
