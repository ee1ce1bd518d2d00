/*
 * Opens XML readers either from an external path or from a Resources TextAsset. It reads numeric
 * attributes with invariant-culture parsing, so "1.5" parses the same under any locale.
 */
using System.Xml;
using System.IO;
using UnityEngine;

public static class XmlParserUtils
{
    public static XmlReader CreateReader(string filePath, ContentLocation location)
    {
        if (location == ContentLocation.External)
        {
            // External paths are handed straight to XmlReader.Create.
            return XmlReader.Create(filePath);
        }

        TextAsset ta = (TextAsset)Resources.Load(filePath);
        // A missing resource is logged and yields null, so callers must check the reader before
        // use.
        if (ta == null)
        {
            Debug.LogError("Can't load local resource from " + filePath);
            return null;
        }
        return XmlReader.Create(new StringReader(ta.text));
    }

    public static void TryGetFloatValue(XmlReader reader, string attribute, out float value)
    {
        var attr = reader[attribute];
        // A missing attribute gives -1. A malformed value throws FormatException, and the parsed
        // double is narrowed to float.
        value = (attr != null ? (float) System.Double.Parse(attr, System.Globalization.CultureInfo.InvariantCulture) : -1);
    }

    public static int GetInt(XmlReader reader, string attribute, int def = 0)
    {
        var attr = reader[attribute];
        // def applies only when the attribute is absent; a present but malformed value throws.
        return attr != null ? int.Parse(attr, System.Globalization.CultureInfo.InvariantCulture) : def;
    }

    public static float GetFloat(XmlReader reader, string attribute, float def = 0f)
    {
        var attr = reader[attribute];
        return attr != null ? float.Parse(attr, System.Globalization.CultureInfo.InvariantCulture) : def;
    }
}
