/*
 * Turns decoded Facebook JSON into user records or id lists. Both parsers read the friends.data
 * array. ParseUsers also appends the root user when it has an id and a first or last name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class FBUsersParser
{
    public static SocialUserInfo[] ParseUsers(string json)
    {
        List<SocialUserInfo> infos = new List<SocialUserInfo>();

        Hashtable jsonData = JSON.JsonDecode(json) as Hashtable;

        // Throws if the friends object or its data array is missing.
        foreach (Hashtable record in (jsonData["friends"] as Hashtable)["data"] as ArrayList)
        {
            infos.Add(ParseProfile(record));
        }

        if (jsonData.ContainsKey("id"))
        {
            if (jsonData.ContainsKey("first_name") || jsonData.ContainsKey("last_name"))
            {
                infos.Add(ParseProfile(jsonData));
            }
        }
        return infos.ToArray();
    }

    /// <summary>
    /// Missing names become empty strings, and the single picture url fills both photo fields.
    /// </summary>
    static SocialUserInfo ParseProfile(Hashtable record)
    {
        //id
        //first_name
        //last_name
        //picture:data:url
        string picture = null;
        if (record.ContainsKey("picture"))
        {
            // A picture value that is not an object throws here; a missing data entry yields null
            // and is skipped.
            var picData = (record["picture"] as Hashtable)["data"] as Hashtable;
            if (picData != null && picData.ContainsKey("url"))
            {
                picture = picData["url"].ToString();
            }
        }
        return new SocialUserInfo(record["id"].ToString(), picture, picture,
            record.ContainsKey("first_name") ? record["first_name"].ToString() : "",
            record.ContainsKey("last_name") ? record["last_name"].ToString() : "");
    }

    /// <summary>
    /// Returns friend ids only; the root user is not included.
    /// </summary>
    public static string[] ParseUserIds(string json)
    {
        List<string> ids = new List<string>();
        Hashtable jsonData = JSON.JsonDecode(json) as Hashtable;
        foreach (Hashtable record in (jsonData["friends"] as Hashtable)["data"] as ArrayList)
        {
            ids.Add(record["id"].ToString());
        }
        return ids.ToArray();
    }
}
