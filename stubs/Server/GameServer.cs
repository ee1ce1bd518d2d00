// Stand-in for the game's own server: an HTTP server on 127.0.0.1 in this process. It answers the form posts of
// the game (Auth, Synchronization, Mail, Game/getDailyBonus), takes error reports at "log/" (appended to log.txt)
// and serves files from "files/" (version file, asset bundles, images; a Range header resumes). Each user's state
// is a JSON file under users/. A signed request must carry the user's auth key and sig_key = md5(md5(concat)+key),
// concat being the signed fields in the order the game's PostRequestBuilder gives them; else 403.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;

/// <summary>
/// Handles requests one at a time on a background thread: Serve answers files/ and log first and
/// gives out keys at Auth/checkToken, and for any other path it loads the uid's JSON, checks key
/// and signature, and passes the form to Handle, which handles sync through Sync. The sender's
/// state is saved only when Handle returns a reply, just before replying; a 403, 404 or thrown
/// exception saves nothing for the sender, though Change may already have written other users'
/// files. Save writes a .new file and moves it over the old one. Missing fields read as "", and
/// values that are not numbers read as 0.
/// </summary>
public static class GameServer
{
    const int Life = 1, DaySeconds = 86400;
    static readonly JsonSerializerOptions Json = new JsonSerializerOptions { IncludeFields = true };
    static readonly string[] Unsigned = { "concat", "concat_auth", "appid", "key", "sig_key", "uid", "platform" };

    public class Item
    {
        public int itemType;
        public string userId;
        public int time;
        public int itemId;
    }

    class User
    {
        public string AuthKey;
        public int Money = -1, Life = -1, Level, Sector, Version, BonusDay, LastBonusDay, PendingBonus;
        public long LifeFullAt;
        public Dictionary<string, int[]> Levels = new Dictionary<string, int[]>(), BonusLevels = new Dictionary<string, int[]>();
        public Dictionary<string, int> Inventory = new Dictionary<string, int>();
        public List<Item> Inbox = new List<Item>(), Requests = new List<Item>();
        public List<string> LifeRequestUsers = new List<string>(), LifePresented = new List<string>();
    }

    // Starts a server keeping its state under dataDir and returns its base URL ("http://127.0.0.1:PORT/").
    public static string Start(string dataDir)
    {
        Directory.CreateDirectory(Path.Combine(dataDir, "users"));
        Directory.CreateDirectory(Path.Combine(dataDir, "files"));
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        string url = "http://127.0.0.1:" + port + "/";
        var listener = new HttpListener();
        listener.Prefixes.Add(url);
        listener.Start();
        new Thread(() =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                try { Serve(dataDir, context); }
                catch (Exception e) { Reply(context, 500, "{\"error\":\"" + e.GetType().Name + "\"}"); }
            }
        }) { IsBackground = true, Name = "GameServer" }.Start();
        return url;
    }

    static void Serve(string dir, HttpListenerContext context)
    {
        string path = context.Request.Url.AbsolutePath.Trim('/');
        if (path.StartsWith("files/"))
        {
            SendFile(context, Path.Combine(dir, "files", Path.GetFileName(path)));
            return;
        }
        string body = new StreamReader(context.Request.InputStream).ReadToEnd();
        var f = new Dictionary<string, string>();
        foreach (var pair in body.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
        {
            var kv = pair.Split(new[] { '=' }, 2);
            f[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : "";
        }
        if (path == "log")
        {
            File.AppendAllText(Path.Combine(dir, "log.txt"), Get(f, "user_id") + " " + Get(f, "flash_version") + " " + Get(f, "error_msg") + "\n" + Get(f, "log") + "\n");
            Reply(context, 200, "{\"success\":1}");
            return;
        }
        if (path == "Auth/checkToken")
        {
            // A token of the sign-in stand-in names its user.
            string id = Get(f, "user_id"), token = Get(f, "token");
            if (id == "" || !token.Contains(id) || id.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                Reply(context, 200, "{\"success\":0}");
                return;
            }
            // A user's key, once given, is kept: each of their devices goes on signing with it.
            var user = Load(dir, id);
            if (user.AuthKey == null)
            {
                user.AuthKey = Guid.NewGuid().ToString("N");
                Save(dir, id, user);
            }
            Reply(context, 200, Out(new Dictionary<string, object> { { "success", 1 }, { "authkey", user.AuthKey } }));
            return;
        }
        string uid = Get(f, "uid");
        var u = uid == "" || uid.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 ? null : Load(dir, uid);
        if (u == null || u.AuthKey == null || Get(f, "key") != u.AuthKey || Get(f, "sig_key") != Md5(Md5(Concat(f)) + u.AuthKey))
        {
            Reply(context, 403, "{\"error\":\"bad signature\"}");
            return;
        }
        var reply = Handle(dir, path, f, uid, u);
        if (reply == null)
        {
            Reply(context, 404, "{\"error\":\"unknown request\"}");
            return;
        }
        Save(dir, uid, u);
        Reply(context, 200, Out(reply));
    }

    static Dictionary<string, object> Handle(string dir, string path, Dictionary<string, string> f, string uid, User u)
    {
        int now = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        var ids = f.Where(kv => kv.Key.StartsWith("p[userIds][")).Select(kv => kv.Value).ToList();
        switch (path)
        {
            case "Synchronization/synchronize":
                return Sync(dir, f, uid, u, now);
            case "Mail/get":
                return new Dictionary<string, object> { { "post", Post(u) } };
            case "Mail/requestLife":
                foreach (var id in ids.Where(id => id != uid))
                    Change(dir, id, t => t.Requests.Add(new Item { itemType = Life, userId = uid, time = now }));
                u.LifeRequestUsers.AddRange(ids);
                return new Dictionary<string, object> { { "sendedUsers", ids } };
            case "Mail/presentLife":
                foreach (var id in ids)
                    GiveLife(dir, uid, u, id, now);
                return new Dictionary<string, object> { { "sendedUsers", ids } };
            case "Mail/flushRequests":
                foreach (var r in u.Requests.ToList())
                    GiveLife(dir, uid, u, r.userId, now);
                u.Requests.Clear();
                return Success(true);
            case "Mail/flushRequestItem":
                var request = u.Requests.Find(r => Is(r, f, false));
                if (request != null)
                {
                    u.Requests.Remove(request);
                    GiveLife(dir, uid, u, request.userId, now);
                }
                return Success(request != null);
            case "Mail/acceptItem":
            case "Mail/acceptItemAll":
                var accepted = u.Inbox.Where(i => path.EndsWith("All") || Is(i, f, true)).ToList();
                u.Inbox.RemoveAll(accepted.Contains);
                var reply = Success(accepted.Count > 0);
                reply["lifeCount"] = accepted.Count(i => i.itemType == Life);
                return reply;
            case "Game/getDailyBonus":
                int day = Int(Get(f, "p[dailyBonus]"));
                bool due = day > 0 && day == u.PendingBonus;
                u.PendingBonus = due ? 0 : u.PendingBonus;
                reply = Success(due);
                if (due)
                {
                    // The client adds an award as already synced, so the server counts it here.
                    u.Money += 50 * day;
                    reply["award"] = new Dictionary<string, object> { { "money", 50 * day } };
                }
                return reply;
        }
        return null;
    }

    // Merges what the client sent (money by its delta, lives, best level results, inventory by its deltas) and
    // returns the merged state, the friends' results, the mail and the server time.
    static Dictionary<string, object> Sync(string dir, Dictionary<string, string> f, string uid, User u, int now)
    {
        if (f.ContainsKey("p[money][value]"))
            u.Money = u.Money < 0 ? Int(f["p[money][value]"]) : Math.Max(0, u.Money + Int(Get(f, "p[money][delta]")));
        if (f.ContainsKey("p[life][current]"))
        {
            u.Life = Int(f["p[life][current]"]);
            u.LifeFullAt = now + Int(Get(f, "p[life][timeToRecover]"));
        }
        u.Level = Math.Max(u.Level, Int(Get(f, "p[level]")));
        u.Sector = Math.Max(u.Sector, Int(Get(f, "p[sector]")));
        foreach (var kv in f)
        {
            var m = Regex.Match(kv.Key, @"^p\[(levels|bonusLevels|bonuses|boosters)\]\[([^\]]+)\]\[([01])\]$");
            if (!m.Success)
                continue;
            string group = m.Groups[1].Value, id = m.Groups[2].Value;
            int index = Int(m.Groups[3].Value), value = Int(kv.Value);
            if (group.EndsWith("evels"))
            {
                var levels = group == "levels" ? u.Levels : u.BonusLevels;
                var best = levels.ContainsKey(id) ? levels[id] : (levels[id] = new int[2]);
                best[index] = Math.Max(best[index], value);
            }
            else if (index == 0)
            {
                id = (group == "bonuses" ? "bonus" : "booster") + id;
                int delta = Int(Get(f, kv.Key.Replace("][0]", "][1]")));
                u.Inventory[id] = u.Inventory.ContainsKey(id) ? Math.Max(0, u.Inventory[id] + delta) : value;
            }
        }
        int today = now / DaySeconds;
        if (u.LastBonusDay != today)
        {
            u.BonusDay = u.LastBonusDay == today - 1 ? u.BonusDay % 5 + 1 : 1;
            u.LastBonusDay = today;
            u.PendingBonus = u.BonusDay;
        }
        u.Version++;
        var progress = new Dictionary<string, object> { { uid, u.Levels } };
        foreach (var friend in f.Where(kv => kv.Key.StartsWith("p[friendIds][")).Select(kv => kv.Value))
            if (friend.IndexOfAny(Path.GetInvalidFileNameChars()) < 0 && File.Exists(UserFile(dir, friend)))
                progress[friend] = Load(dir, friend).Levels;
        var game = new Dictionary<string, object>
        {
            { "money", u.Money }, { "level", u.Level }, { "sector", u.Sector }, { "dailyBonus", u.PendingBonus },
            { "bonusLevels", u.BonusLevels.Keys.Select(Int) }
        };
        if (u.Life >= 0)
        {
            game["life"] = u.Life;
            game["timer_life"] = u.LifeFullAt > now ? u.LifeFullAt : 0;
        }
        return new Dictionary<string, object>
        {
            { "version", u.Version }, { "inventory", u.Inventory }, { "levels", progress }, { "server", new Dictionary<string, int> { { "time", now } } },
            { "update_required", UpdateRequired(dir, Get(f, "client_version")) }, { "game", game }, { "post", Post(u) }
        };
    }

    // 2 (critical) when files/version.txt names a newer major version than the client's, 1 when only newer.
    static int UpdateRequired(string dir, string client)
    {
        string file = Path.Combine(dir, "files", "version.txt");
        Version server, mine;
        if (!File.Exists(file) || !System.Version.TryParse(File.ReadAllText(file).Trim(), out server) || !System.Version.TryParse(client, out mine))
            return 0;
        return server.Major > mine.Major ? 2 : server > mine ? 1 : 0;
    }

    static void GiveLife(string dir, string from, User u, string to, int now)
    {
        if (to == from)
            return;
        Change(dir, to, t => t.Inbox.Add(new Item { itemType = Life, userId = from, time = now }));
        u.LifePresented.Add(to);
        u.Requests.RemoveAll(r => r.userId == to && r.itemType == Life);
    }

    static bool Is(Item i, Dictionary<string, string> f, bool inbox)
    {
        return i.userId == Get(f, "p[userId]") && i.itemType == Int(Get(f, "p[itemType]")) && i.time == Int(Get(f, "p[time]"))
            && (!inbox || i.itemId == Int(Get(f, "p[itemId]")));
    }

    static Dictionary<string, object> Post(User u)
    {
        return new Dictionary<string, object>
        {
            { "inbox", u.Inbox }, { "requests", u.Requests }, { "lifeRequestUsers", u.LifeRequestUsers },
            { "ticketRequestUsers", new string[0] }, { "tickets", new string[0] }, { "lifePresented", u.LifePresented }
        };
    }

    static Dictionary<string, object> Success(bool ok)
    {
        return new Dictionary<string, object> { { "success", ok ? 1 : 0 } };
    }

    // The signed fields sorted by node, numbers as numbers; each key adds its nodes not yet seen, then its value.
    static string Concat(Dictionary<string, string> f)
    {
        var keys = f.Keys.Where(k => !Unsigned.Contains(k)).ToList();
        keys.Sort(CompareKeys);
        var seen = new HashSet<string>();
        var line = new StringBuilder();
        foreach (var key in keys)
        {
            string node = "", added = "";
            foreach (var part in key.Replace("]", "").Split('['))
            {
                node += part;
                added = seen.Add(node) ? added + part : "";
            }
            line.Append(added).Append(f[key]);
        }
        return line.ToString();
    }

    static int CompareKeys(string a, string b)
    {
        string[] x = a.Replace("]", "").Split('['), y = b.Replace("]", "").Split('[');
        if (x.Length != y.Length)
            return ComparePart(a, b);
        for (int i = 0; i < x.Length; i++)
        {
            int c = ComparePart(x[i], y[i]);
            if (c != 0)
                return c;
        }
        return string.CompareOrdinal(a, b);
    }

    static int ComparePart(string a, string b)
    {
        long m, n;
        return a.Length < 18 && b.Length < 18 && long.TryParse(a, out m) && long.TryParse(b, out n) ? m.CompareTo(n) : string.CompareOrdinal(a, b);
    }

    static void SendFile(HttpListenerContext context, string file)
    {
        if (!File.Exists(file))
        {
            Reply(context, 404, "");
            return;
        }
        var bytes = File.ReadAllBytes(file);
        var range = Regex.Match(context.Request.Headers["Range"] ?? "", @"bytes=(\d+)-");
        int from = range.Success ? Math.Min(bytes.Length, Int(range.Groups[1].Value)) : 0;
        context.Response.StatusCode = range.Success ? 206 : 200;
        context.Response.ContentLength64 = bytes.Length - from;
        context.Response.OutputStream.Write(bytes, from, bytes.Length - from);
        context.Response.Close();
    }

    static void Reply(HttpListenerContext context, int status, string text)
    {
        var bytes = Encoding.UTF8.GetBytes(text);
        context.Response.StatusCode = status;
        context.Response.ContentType = "application/json";
        context.Response.ContentLength64 = bytes.Length;
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        context.Response.Close();
    }

    static string UserFile(string dir, string id)
    {
        return Path.Combine(dir, "users", id + ".json");
    }

    static User Load(string dir, string id)
    {
        string file = UserFile(dir, id);
        return File.Exists(file) ? JsonSerializer.Deserialize<User>(File.ReadAllText(file), Json) : new User();
    }

    static void Save(string dir, string id, User u)
    {
        File.WriteAllText(UserFile(dir, id) + ".new", JsonSerializer.Serialize(u, Json));
        File.Move(UserFile(dir, id) + ".new", UserFile(dir, id), true);
    }

    static void Change(string dir, string id, Action<User> change)
    {
        if (id.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            return;
        var user = Load(dir, id);
        change(user);
        Save(dir, id, user);
    }

    static string Out(object o)
    {
        return JsonSerializer.Serialize(o, Json);
    }

    static string Get(Dictionary<string, string> f, string key)
    {
        string v;
        return f.TryGetValue(key, out v) ? v : "";
    }

    static int Int(string s)
    {
        int v;
        return int.TryParse(s, out v) ? v : 0;
    }

    static string Md5(string s)
    {
        return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(s))).ToLowerInvariant();
    }
}
