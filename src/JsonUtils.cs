/*
 * Helpers for reading the Hashtable and ArrayList trees produced by JSON decoding. They copy
 * arrays into typed lists, read an int with a fallback, and coerce a node into a Hashtable so
 * callers can index it by key.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public static class JsonUtils
{
	/// <summary>
	/// Appends to the caller's list instead of replacing it. A missing key leaves the list
	/// untouched, but a present key must hold an array.
	/// </summary>
	public static void ParseIntArray(Hashtable table, string key, List<int> result)
	{
		if (table.ContainsKey(key))
		{
			ArrayList array = table[key] as ArrayList;
			foreach (object element in array)
			{
				result.Add(int.Parse(element.ToString()));
			}
		}
	}

	public static void ParseStringArray(Hashtable table, string key, List<string> result)
	{
		if (table.ContainsKey(key))
		{
			ArrayList array = table[key] as ArrayList;
			foreach (object element in array)
			{
				result.Add(element.ToString());
			}
		}
	}

	/// <summary>
	/// The default applies only when the key is absent. A present but non-numeric value throws from
	/// int.Parse.
	/// </summary>
	public static int TryParseInt(Hashtable table, string key, int defaultVal)
	{
		if (table.ContainsKey(key))
		{
			return int.Parse(table[key].ToString());
		}
		return defaultVal;
	}

	/// <summary>
	/// Objects are returned as is. Arrays become tables keyed by int index, so ["a","b"] gives
	/// {0:"a",1:"b"} and lookups must use int keys, not "0". Any other value yields null.
	/// </summary>
	public static Hashtable ForceGetHashtable(object obj)
	{
		if (obj is Hashtable)
		{
			return obj as Hashtable;
		}

		// Some json libs interpret string hashtable keys as indicies
		if (obj is ArrayList)
		{
			Hashtable tempHashtable = new Hashtable();
			ArrayList arrayList = (obj as ArrayList);

			for (int i = 0; i < arrayList.Count; ++i) 
			{
				tempHashtable.Add(i, arrayList[i]);
			}

			return tempHashtable;
		}

		return null;
	}

}
