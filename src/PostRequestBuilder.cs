/*
 * Builds the POST form fields for server requests. Payload values are nested under "p[...]" keys,
 * general auth and routing fields and the app version are added, and a signature is computed.
 * AddSigKeyToForm signs exactly the fields present when it runs, so it must be called after every
 * other field is added. The keys are sorted by a comparer that orders numeric segments by value,
 * which gives the signed string a fixed order.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;

public static class PostRequestBuilder
{
	public const string OS = "android";

	/// <summary>
	/// Each element gets its position as the last key segment. With nodes ("userIds"), element 0
	/// goes to p[userIds][0]. Int values use the int overload of AddField; everything else is sent
	/// as text.
	/// </summary>
	public static void AddArrayToForm<T>(RequestParams form, IEnumerable<T> array, params string[] nodes)
	{
		int i = 0;
		foreach(var value in array)
		{
			string key = CreateDeepKey(i.ToString(), nodes);
			++i;

			if (value is int)
			{
				form.AddField(key, (int)(object)value);
			}
			else
			{
				form.AddField(key, value.ToString());
			}
		}
	}
	
	/// <summary>
	/// Each array element gets its own key. With node "n", {"a":[5,6]} becomes p[n][a][0]=5 and
	/// p[n][a][1]=6.
	/// </summary>
	public static void AddDictionaryToForm(RequestParams form, Dictionary<string, int[]> dict, string node)
	{
		foreach(var key in dict.Keys)
		{
			for (int i = 0; i < dict[key].Length; ++i)
			{
				string interKey = CreateDeepKey(i.ToString(), node, key);
				form.AddField(interKey, dict[key][i]);
			}
		}
	}

	/// <summary>
	/// Nodes come first and lastKey is appended last. CreateDeepKey("1","x","y") gives
	/// "p[x][y][1]", and CreateDeepKey("userId") gives "p[userId]".
	/// </summary>
	public static string CreateDeepKey(string lastKey, params string[] nodes)
	{
		StringBuilder key = new StringBuilder("p");
		foreach(var node in nodes)
		{
			key.Append("[");
			key.Append(node);
			key.Append("]");
		}
		key.Append("[");
		key.Append(lastKey);
		key.Append("]");

		return key.ToString();
	}

	public static void AddParamToForm (RequestParams form, string key, string value)
	{
			string deepKey = PostRequestBuilder.CreateDeepKey(key);
			form.AddField(deepKey, value);
	}

	public static void AddParamToForm (RequestParams form, string key, int value)
	{
			string deepKey = PostRequestBuilder.CreateDeepKey(key);
			form.AddField(deepKey, value);
	}

    /// <summary>
    /// These keys are left out of the signed string. This includes concat and sig_key themselves,
    /// so the signature never covers its own output.
    /// </summary>
    private static string[] ExcludeParamsFromSign = new[] { "concat", "concat_auth", "appid", "key", "sig_key", "uid", "platform" };

    private static MyStringComparer _comparer = new MyStringComparer();

    /// <summary>
    /// Of these fields, only "c" and "a" are signed. uid, platform, appid and key are in the
    /// exclusion list.
    /// </summary>
    public static void AddGeneralParamsToForm(RequestParams form, string controller, string method)
    {
        form.AddField("uid", SocialNetwork.Get.UserId);
        form.AddField("platform", SocialNetwork.Get.Platform);
		form.AddField("appid", SocialNetwork.Get.AppId);
		form.AddField("c", controller);
		form.AddField("a", method);
        form.AddField("key", RemoteService.ServerAuthTocken);
    }

	public static void AddAppVersionToForm(RequestParams form)
	{
		form.AddField ("client_version", TrackedBundleVersion.current.version);
		form.AddField ("os", OS);
	}
    
    /// <summary>
    /// Walks the sorted keys. Each key is split into segments and every accumulated prefix is
    /// recorded. Only the segments after the last already-seen prefix are appended, then the
    /// field's value. For example, c=Mail, p[a][0]=u and p[a][1]=v give "cMail" + "pa0u" + "1v" =
    /// "cMailpa0u1v". The result is hashed with MD5, the token is appended, and that is hashed
    /// again.
    /// </summary>
    public static void AddSigKeyToForm(RequestParams form)
    {
        var allFields = form.Fields;
        var allKeys = allFields.Keys.ToList();
        allKeys.Sort(_comparer);
        List<string> nodes = new List<string>();

        StringBuilder md5line = new StringBuilder();

        foreach (var key in allKeys)
        {
            if (ExcludeParamsFromSign.Contains(key)) continue;

            //"p[sendedUsers][0]" = ["p", "sendedUsers", "0"]
            string[] ks = key.Replace("]", "").Split('[');
            //"p|sendedUsers|0", "p|sendedUsers", "p"
            string currentNode = "";
            // Collects the segments added since the last repeated prefix. It is reset to empty
            // whenever the accumulated prefix was already recorded by an earlier key.
            string singleMD5Addition = "";
            for (int i = 0; i < ks.Length; ++i)
            {
                currentNode += ks[i];
                singleMD5Addition += ks[i];
                if (!nodes.Contains(currentNode))
                {
                    nodes.Add(currentNode);
                }
                else
                {
                    singleMD5Addition = "";
                }
                if (i == ks.Length - 1)
                {
                    md5line.Append(singleMD5Addition);
                }
            }
            md5line.Append(allFields[key]);
        }

        // Debug builds also send the unhashed string as "concat". It is excluded from signing.
        if (Debug.isDebugBuild)
            form.AddField("concat", md5line.ToString());

        string sigKey = Md5Utils.GetMD5(Md5Utils.GetMD5(md5line.ToString()) + RemoteService.ServerAuthTocken);
        
        form.AddField("sig_key", sigKey);
    }

    /// <summary>
    /// Orders form keys for signing. Keys with different segment counts are compared as whole
    /// strings. Otherwise segments are compared pairwise, numbers by value, so p[a][2] sorts before
    /// p[a][10], where ordinal order would put "10" first. Ordinal comparison of the full keys
    /// breaks ties.
    /// </summary>
    private class MyStringComparer : IComparer<string>, System.Collections.IComparer
    {
        /// <summary>
        /// Limits numeric comparison to at most 17 characters, which always fit in Int64. Longer
        /// digit runs are compared ordinally.
        /// </summary>
        const int MaxNumberChars = 18;
        public int Compare(string str1, string str2)
        {
            string[] str1Nodes = str1.Replace("]", "").Split('[');
            string[] str2Nodes = str2.Replace("]", "").Split('[');

            if (str1Nodes.Length != str2Nodes.Length)
            {
                return CompareString(str1, str2);
            }
            for (int i = 0; i < str1Nodes.Length; i++)
            {
                int compareResult = CompareString(str1Nodes[i], str2Nodes[i]);
                if (compareResult != 0)
                {
                    return compareResult;
                }
            }
            return String.CompareOrdinal(str1, str2);
        }

        private int CompareString(string str1, string str2)
        {
            int str1CharsCount = GetNumericCharsCount(str1);
            int str2CharsCount = GetNumericCharsCount(str2);


            // Numeric comparison applies only when both strings are entirely numeric, with an
            // optional leading sign. For example, "-5" versus "3" compares -5 with 3, but "12a"
            // falls back to ordinal comparison.
            if (str1CharsCount > 0 && str1CharsCount == str1.Length && str1CharsCount < MaxNumberChars &&
                str2CharsCount > 0 && str2CharsCount == str2.Length && str2CharsCount < MaxNumberChars)
            {
                return Int64.Parse(str1).CompareTo(Int64.Parse(str2));
            }
            return String.CompareOrdinal(str1, str2);
        }
        


        /// <summary>
        /// The non-generic interface compares the ToString forms of both objects.
        /// </summary>
        int System.Collections.IComparer.Compare(object x, object y)
        {
            return this.Compare(x.ToString(), y.ToString());
        }

        /// <summary>
        /// A leading "+" or "-" counts as numeric only at index 0 and only when a digit follows it.
        /// </summary>
        private bool IsNumberChar(string str, int index)
        {
            if (!string.IsNullOrEmpty(str) && char.IsNumber(str[index]))
            {
                return true;
            }

            if (!string.IsNullOrEmpty(str))
                if (index == 0 && str.Length > 1 && (str[0] == '-' || str[0] == '+'))
                    if (char.IsNumber(str[1]))
                        return true;

            return false;
        }

        /// <summary>
        /// Counts leading numeric characters and stops at the first non-numeric one. "12a" gives 2,
        /// which differs from its length of 3.
        /// </summary>
        private int GetNumericCharsCount(string str)
        {
            int numericCharsCount = 0;

            for (int i = 0; i < str.Length; i++)
            {
                if (!IsNumberChar(str, i))
                    break;
                      
                ++numericCharsCount;
            }

            return numericCharsCount;
        }
        
    }
}
