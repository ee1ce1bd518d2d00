/*
 * Checks a Google Play receipt locally: a GooglePlayValidator built from GooglePlayTangle.Data()
 * verifies responseJson against the signature passed in keyForValidate. Any exception reports an
 * error with the product id; otherwise it reports success.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing.Security;

public class AndroidValidator : BaseValidator
{
    public override void Validate(string productId, string keyForValidate, string responseJson) {
        base.Validate(productId, keyForValidate, responseJson);

        try {
            var googlePlayValidator = new GooglePlayValidator(GooglePlayTangle.Data());
            googlePlayValidator.Validate(responseJson, keyForValidate);
        }
        catch (Exception e) {
            OnErrorPayment(string.Format("{0} receipt validation failed: {1}", productId, e));
            // Returning here keeps success from also being reported after the error.
            return;
        }

        OnSuccessPayment(true);
    }
}
