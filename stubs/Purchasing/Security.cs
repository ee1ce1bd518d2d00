// Stand-in for Unity IAP's receipt validation (UnityEngine.Purchasing.Security) and its generated
// tangle classes: a receipt validates only if the billing stand-in issued it for a paid purchase and
// the validator was handed that store's data; anything else is refused.
using System;
using System.Linq;

namespace UnityEngine.Purchasing.Security
{
    public interface IPurchaseReceipt
    {
        string productID { get; }
        DateTime purchaseDate { get; }
        string transactionID { get; }
    }

    internal class IssuedReceipt : IPurchaseReceipt
    {
        internal readonly string Receipt, Json, Signature;

        internal IssuedReceipt(string productID, string transactionID, DateTime purchaseDate, string receipt, string json, string signature)
        {
            this.productID = productID;
            this.transactionID = transactionID;
            this.purchaseDate = purchaseDate;
            Receipt = receipt;
            Json = json;
            Signature = signature;
        }

        public string productID { get; private set; }
        public DateTime purchaseDate { get; private set; }
        public string transactionID { get; private set; }

        internal static IssuedReceipt Find(byte[] storeData, Func<IssuedReceipt, bool> match, string what)
        {
            var found = storeData != null && storeData.SequenceEqual(StoreController.StoreData)
                ? StoreController.Issued.FirstOrDefault(match)
                : null;
            if (found == null) throw new IAPSecurityException("Receipt not issued by this store: " + what);
            return found;
        }
    }

    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message) { }
    }

    public class CrossPlatformValidator
    {
        readonly byte[] googlePublicKey;

        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
            // appleRootCert and appBundleId are ignored here. Unity IAP's validator also checks
            // Apple receipts against that certificate, and throws when a receipt's package or
            // bundle name differs from appBundleId.
            this.googlePublicKey = googlePublicKey;
        }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            return new IPurchaseReceipt[] { IssuedReceipt.Find(googlePublicKey, r => r.Receipt == unityIAPReceipt, unityIAPReceipt) };
        }
    }

    public class GooglePlayValidator
    {
        readonly byte[] rsaKey;

        public GooglePlayValidator(byte[] rsaKey) { this.rsaKey = rsaKey; }

        public IPurchaseReceipt Validate(string receipt, string signature)
        {
            return IssuedReceipt.Find(rsaKey, r => r.Json == receipt && r.Signature == signature, receipt);
        }
    }

    public class GooglePlayTangle
    {
        public static byte[] Data() { return (byte[])StoreController.StoreData.Clone(); }
    }

    public class AppleTangle
    {
        public static byte[] Data() { return (byte[])StoreController.StoreData.Clone(); }
    }
}
