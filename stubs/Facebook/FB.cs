// Stand-in for the Facebook SDK for Unity (Facebook.Unity): a local sign-in service. The user is the one the
// settings GAME_FB_USER_ID and GAME_FB_USER_NAME give, the friends those listed in the JSON file that
// GAME_FB_FRIENDS_FILE names ([{"id","first_name","last_name","picture"}], a relative picture path is taken
// from the file's folder). Login succeeds only when a user is set; the session is kept under
// persistentDataPath until logout. Graph GET requests for the user, a friend or "me" (with "fields",
// friends.limit(n).fields(...) and picture) and the dialogs (app request, share) answer from that data.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST, DELETE }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }

    public interface ILoginResult : IResult { }

    public interface IGraphResult : IResult { }

    public interface IAppRequestResult : IResult { }

    public interface IShareResult : IResult { }

    internal class FBResult : ILoginResult, IGraphResult, IAppRequestResult, IShareResult
    {
        public string Error { get; internal set; }
        public bool Cancelled { get; internal set; }
        public string RawResult { get; internal set; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string UserId { get; internal set; }
        public string TokenString { get; internal set; }
    }

    public static class FB
    {
        static int lastId;

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        /// <summary>
        /// Always "local" here, whereas the SDK gives the app id configured for the project.
        /// </summary>
        public static string AppId { get { return "local"; } }

        static string UserId { get { return Environment.GetEnvironmentVariable("GAME_FB_USER_ID"); } }

        static string SessionFile { get { return Path.Combine(Application.persistentDataPath, "fb_session.txt"); } }

        public static void Init(InitDelegate onInitComplete = null)
        {
            IsInitialized = true;
            string saved = File.Exists(SessionFile) ? File.ReadAllText(SessionFile) : null;
            AccessToken.CurrentAccessToken = !string.IsNullOrEmpty(UserId) && saved == UserId ? NewToken() : null;
            if (onInitComplete != null) ServiceCallbacks.Post(() => onInitComplete());
        }

        /// <summary>
        /// Does nothing here; the SDK logs an app activation event.
        /// </summary>
        public static void ActivateApp() { }

        /// <summary>
        /// No dialog is shown and the sign-in can never be cancelled, so Cancelled stays false,
        /// unlike the SDK, where the user may dismiss the login dialog.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            if (string.IsNullOrEmpty(UserId))
            {
                Answer(callback, null, "Facebook login is not available: no user is set (GAME_FB_USER_ID)");
                return;
            }
            AccessToken.CurrentAccessToken = NewToken();
            File.WriteAllText(SessionFile, UserId);
            Answer(callback, new Dictionary<string, object>
            {
                { "user_id", UserId },
                { "access_token", AccessToken.CurrentAccessToken.TokenString },
                { "granted_permissions", string.Join(",", permissions ?? new[] { "public_profile" }) }
            }, null);
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
            File.Delete(SessionFile);
        }

        /// <summary>
        /// Only GET is answered and formData is ignored, whereas the Graph API also takes POST and
        /// DELETE; every query parameter but fields is dropped here.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            string path = query.Split('?')[0].Trim('/');
            string fields = "id,name";
            foreach (var pair in query.Contains('?') ? query.Substring(query.IndexOf('?') + 1).Split('&') : new string[0])
                if (pair.StartsWith("fields=")) fields = Uri.UnescapeDataString(pair.Substring(7));
            var people = People();
            var me = IsLoggedIn ? people[0] : null;
            var who = path == "me" ? me : people.FirstOrDefault(p => me != null && (string)p["id"] == path);
            if (me == null) Answer(callback, null, "An active access token must be used to query information about the current user.");
            else if (method != HttpMethod.GET || who == null) Answer(callback, null, "Unsupported " + method + " request: /" + path);
            else Answer(callback, Node(who, who == me ? people.Skip(1).ToList() : null, fields), null);
        }

        /// <summary>
        /// No picker is shown: when to is null every friend is chosen, and filters and data are
        /// ignored, where the SDK lets the user pick recipients in a dialog.
        /// </summary>
        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null,
            int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            var friends = IsLoggedIn ? People().Skip(1).Select(p => (string)p["id"]).ToList() : null;
            var chosen = (to ?? friends ?? new List<string>()).Except(excludeIds ?? new string[0]).Take(maxRecipients ?? int.MaxValue).ToList();
            Debug.Log("Facebook request dialog \"" + title + "\": " + message + " -> " + string.Join(",", chosen));
            if (friends == null) Answer(callback, null, "Facebook app request: not logged in");
            else if (chosen.Count == 0 || chosen.Except(friends).Any()) Answer(callback, null, "Facebook app request: no recipients among the user's friends");
            else Answer(callback, new Dictionary<string, object> { { "request", (++lastId).ToString() }, { "to", chosen } }, null);
        }

        /// <summary>
        /// photoURL is ignored here, as are picture and mediaSource in FeedShare.
        /// </summary>
        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null,
            FacebookDelegate<IShareResult> callback = null)
        {
            Share("", contentURL, contentTitle, contentDescription, callback);
        }

        public static void FeedShare(string toId = "", Uri link = null, string linkName = "", string linkCaption = "", string linkDescription = "",
            Uri picture = null, string mediaSource = "", FacebookDelegate<IShareResult> callback = null)
        {
            Share(toId, link, linkName, (linkCaption + " " + linkDescription).Trim(), callback);
        }

        static void Share(string toId, Uri link, string title, string text, FacebookDelegate<IShareResult> callback)
        {
            Debug.Log("Facebook share dialog \"" + title + "\": " + text + " " + link + (string.IsNullOrEmpty(toId) ? "" : " -> " + toId));
            var people = IsLoggedIn ? People() : null;
            if (people == null) Answer(callback, null, "Facebook share: not logged in");
            else if (!string.IsNullOrEmpty(toId) && !people.Any(p => (string)p["id"] == toId)) Answer(callback, null, "Facebook share: unknown user " + toId);
            else Answer(callback, new Dictionary<string, object> { { "postId", (string.IsNullOrEmpty(toId) ? UserId : toId) + "_" + (++lastId) } }, null);
        }

        static AccessToken NewToken()
        {
            return new AccessToken { UserId = UserId, TokenString = "local-" + UserId + "-" + Guid.NewGuid().ToString("N") };
        }

        // The user first, then the friends from the file.
        static List<Dictionary<string, object>> People()
        {
            var name = (Environment.GetEnvironmentVariable("GAME_FB_USER_NAME") ?? "").Trim().Split(new[] { ' ' }, 2);
            var people = new List<Dictionary<string, object>>
            {
                new Dictionary<string, object> { { "id", UserId }, { "first_name", name[0] }, { "last_name", name.Length > 1 ? name[1] : "" } }
            };
            string file = Environment.GetEnvironmentVariable("GAME_FB_FRIENDS_FILE");
            if (string.IsNullOrEmpty(file)) return people;
            if (!File.Exists(file))
            {
                Debug.LogWarning("Facebook friends file not found: " + file);
                return people;
            }
            using (var doc = JsonDocument.Parse(File.ReadAllText(file)))
                foreach (var f in doc.RootElement.EnumerateArray())
                {
                    var p = new Dictionary<string, object>();
                    foreach (var prop in f.EnumerateObject()) p[prop.Name] = prop.Value.ToString();
                    if (p.ContainsKey("picture") && !((string)p["picture"]).Contains("://"))
                        p["picture"] = new Uri(Path.GetFullPath(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(file)), (string)p["picture"]))).AbsoluteUri;
                    people.Add(p);
                }
            return people;
        }

        // The Graph node of a person (its id always) with the requested fields, e.g. "id,friends.limit(5).fields(id,picture.width(100))".
        static Dictionary<string, object> Node(Dictionary<string, object> person, List<Dictionary<string, object>> friends, string fields)
        {
            var node = new Dictionary<string, object> { { "id", person["id"] } };
            foreach (var spec in SplitTop(fields, ','))
            {
                var parts = SplitTop(spec, '.');
                var args = parts.Skip(1).ToDictionary(m => m.Substring(0, m.IndexOf('(')), m => m.Substring(m.IndexOf('(') + 1).TrimEnd(')'));
                string field = parts[0].Trim();
                if (field == "name") node[field] = (person["first_name"] + " " + person["last_name"]).Trim();
                else if (field == "picture")
                    node[field] = new Dictionary<string, object> { { "data", person.ContainsKey("picture")
                        ? new Dictionary<string, object> { { "url", person["picture"] }, { "is_silhouette", false } }
                        : new Dictionary<string, object> { { "is_silhouette", true } } } };
                else if (field == "friends" && friends != null)
                {
                    int limit = args.ContainsKey("limit") ? int.Parse(args["limit"]) : friends.Count;
                    string sub = args.ContainsKey("fields") ? args["fields"] : "id,name";
                    // No paging cursors are returned, and total_count counts only the listed
                    // friends, whereas the Graph API counts all of the person's friends there.
                    node[field] = new Dictionary<string, object>
                    {
                        { "data", friends.Take(limit).Select(f => Node(f, null, sub)).ToList() },
                        { "summary", new Dictionary<string, object> { { "total_count", friends.Count } } }
                    };
                }
                else if (person.ContainsKey(field)) node[field] = person[field];
            }
            return node;
        }

        static List<string> SplitTop(string text, char separator)
        {
            var parts = new List<string>();
            int depth = 0, start = 0;
            for (int i = 0; i <= text.Length; i++)
            {
                if (i == text.Length || (text[i] == separator && depth == 0))
                {
                    parts.Add(text.Substring(start, i - start));
                    start = i + 1;
                }
                else if (text[i] == '(') depth++;
                else if (text[i] == ')') depth--;
            }
            return parts;
        }

        static void Answer<T>(FacebookDelegate<T> callback, object body, string error) where T : IResult
        {
            if (error != null) Debug.LogWarning(error);
            if (callback == null) return;
            var result = new FBResult { Error = error, RawResult = JsonSerializer.Serialize(body ?? new Dictionary<string, object> { { "error", error } }) };
            ServiceCallbacks.Post(() => callback((T)(IResult)result));
        }
    }
}
