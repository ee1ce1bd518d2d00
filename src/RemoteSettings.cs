/*
 * Central table of server endpoints and client constants. Every server address comes from
 * ServerUrl, which joins a base read from the GAME_SERVER_URL environment variable with a path.
 * ServerURL picks the platform's base, and most endpoint properties append a controller and method
 * name from the constants below. Properties are re-evaluated on each read, so they follow the
 * current platform and environment value.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public static class RemoteSettings
{
    public const string MarketURL = "https://play.google.com/store/apps/details?id=com.example.buttons";
    public const string ShortMarketURL = "https://short.example/buttons";
    public const string UpdateURL = "https://play.google.com/store/apps/details?id=com.example.buttons";

    /// <summary>
    /// The log address is built straight from ServerUrl with "log/", bypassing the platform choice
    /// in ServerURL.
    /// </summary>
    public static string LogServerURL { get { return ServerUrl("log/"); } }
    public const string FBAppURL = "https://fb.me/YOUR_FB_APP_ID";


    /// <summary>
    /// All six resolve to ServerUrl(""), so the debug/release and platform choice in ServerURL
    /// yields the same base address.
    /// </summary>
    public static string DebugVKServerURL { get { return ServerUrl(""); } }
    public static string ReleseVKServerURL { get { return ServerUrl(""); } }
    public static string DebugOKServerURL { get { return ServerUrl(""); } }
    public static string ReleseOKServerURL { get { return ServerUrl(""); } }
    public static string DebugFBServerURL { get { return ServerUrl(""); } }
    public static string ReleseFBServerURL { get { return ServerUrl(""); } }


    /// <summary>
    /// The setting GAME_SERVER_URL (e.g. "http://127.0.0.1:5000/") is the base of every server address.
    /// </summary>
    private static string ServerUrl(string path)
    {
        var url = System.Environment.GetEnvironmentVariable("GAME_SERVER_URL");
        // Trailing slashes are trimmed and exactly one is added, so a base with or without them
        // gives a single slash before the path. When the variable is unset or empty, the result is
        // "" for any path, so endpoints become bare relative paths such as "Auth/checkToken/".
        return string.IsNullOrEmpty(url) ? "" : url.TrimEnd('/') + "/" + path;
    }

    public const string SyncControllerName = "Synchronization";
    public const string MailControllerName = "Mail";
    public const string GameControllerName = "Game";
    public const string PaymentControllerName = "Payment";

    public const string SyncMethodName = "synchronize";
    public const string GetMailMethodName = "get";
    public const string RequestLifeMethodName = "requestLife";
    public const string PresentLifeMethodName = "presentLife";
    public const string FlushAllRequestsMethodName = "flushRequests";
    public const string FlushRequestsItemMethodName = "flushRequestItem";
    public const string AcceptAllItemsMethodName = "acceptItemAll";
    public const string AcceptInboxItemMethodName = "acceptItem";
    public const string GetDailyBonusMethodName = "getDailyBonus";
    public const string CheckIosPaymentMethodName = "ios";

    public const float FullSyncAfterMinutes = 10f;

    /// <summary>
    /// Passed as the limit to GetAllFriends by both RemoteService and SocialRemoteService.
    /// </summary>
    public const int AllFriendsLimit = 45;
    public static readonly string[] PostImageURLS =
    {
        "https://s3.amazonaws.com/example-bucket/promo_1.png",
        "https://s3.amazonaws.com/example-bucket/promo_2.png",
        "https://s3.amazonaws.com/example-bucket/promo_3.png",

    };
    public static string PostImageURL
    {
        // Random.Range with int arguments excludes the upper bound, so each read picks an index
        // from 0 to Length-1.
        get { return PostImageURLS[Random.Range(0, PostImageURLS.Length)]; }
    }

    public static string ServerURL
    {
        get
        {
            var networkId = SocialNetwork.Get.Platform;
            // Only "fb" gets the debug/release split. Every other platform value, including empty,
            // falls through to DebugVKServerURL.
            if (networkId == "fb")
            {
                return Debug.isDebugBuild ? DebugFBServerURL : ReleseFBServerURL;
            }
            return DebugVKServerURL;
        }
    }

    /// <summary>
    /// When set, the base ends with "/", so joining gives base + "Synchronization/synchronize/".
    /// </summary>
    public static string SyncURL { get { return ServerURL + SyncControllerName + "/" + SyncMethodName + "/"; } }

    public static string CheckTockenURL { get { return ServerURL + "Auth/checkToken/"; } }
    public static string GetMailURL { get { return ServerURL + MailControllerName + "/" + GetMailMethodName + "/"; } }
    public static string RequestLifeURL { get { return ServerURL + MailControllerName + "/" + RequestLifeMethodName + "/"; } }
    public static string PresentLifeURL { get { return ServerURL + MailControllerName + "/" + PresentLifeMethodName + "/"; } }
    public static string FlushAllRequestsURL { get { return ServerURL + MailControllerName + "/" + FlushAllRequestsMethodName + "/"; } }
    public static string FlushItemRequestsURL { get { return ServerURL + MailControllerName + "/" + FlushRequestsItemMethodName + "/"; } }
    public static string AcceptAllItemsRequestsURL { get { return ServerURL + MailControllerName + "/" + AcceptAllItemsMethodName + "/"; } }
    public static string AcceptInboxItemRequestsURL { get { return ServerURL + MailControllerName + "/" + AcceptInboxItemMethodName + "/"; } }
    public static string GetDailyBonusRequestsURL { get { return ServerURL + GameControllerName + "/" + GetDailyBonusMethodName + "/"; } }
    public static string CheckIosPaymentRequestURL
    {
        get
        {
            // An empty platform goes straight to DebugVKServerURL. The "Payment/ios/" path is a
            // literal here rather than built from the controller and method constants.
            var baseUrl = string.IsNullOrEmpty(SocialNetwork.Get.Platform) ? DebugVKServerURL : ServerURL;
            return baseUrl + "Payment/ios/";
        }
    }
}
