/*
 * Recursive-descent parser. JsonDecode starts at index 0, and ParseValue picks a parser from the
 * next non-blank character; each parser advances the shared index past what it read. Any syntax
 * error throws MalformedJsonException from deep inside, and JsonDecode turns it into null. A
 * literal null also decodes to null, so a caller cannot tell the two apart.
 */
using System.Collections;
using System.Globalization;
using System.Text;

/// <summary>
/// JSON reader: objects become Hashtable, arrays ArrayList, numbers double, and strings, true,
/// false and null stay as they are. Malformed input gives null.
/// </summary>
public static class JSON
{
    private class MalformedJsonException : System.Exception
    {
    }

    public static object JsonDecode(string json)
    {
        if (json == null)
        {
            return null;
        }
        try
        {
            int index = 0;
            object value = ParseValue(json, ref index);
            SkipWhitespace(json, ref index);
            // Text after the value makes the result null: "1 2" stops after 1 with the index short
            // of the end.
            return index == json.Length ? value : null;
        }
        catch (MalformedJsonException)
        {
            return null;
        }
    }

    private static void SkipWhitespace(string json, ref int index)
    {
        while (index < json.Length && char.IsWhiteSpace(json[index]))
        {
            index++;
        }
    }

    private static char Next(string json, ref int index)
    {
        // Peeks past whitespace without consuming the character; reaching the end of input is an
        // error.
        SkipWhitespace(json, ref index);
        if (index >= json.Length)
        {
            throw new MalformedJsonException();
        }
        return json[index];
    }

    private static void Expect(string json, ref int index, char c)
    {
        if (Next(json, ref index) != c)
        {
            throw new MalformedJsonException();
        }
        // Consumes the expected character.
        index++;
    }

    private static object ParseValue(string json, ref int index)
    {
        char c = Next(json, ref index);
        switch (c)
        {
            case '{':
                return ParseObject(json, ref index);
            case '[':
                return ParseArray(json, ref index);
            case '"':
                return ParseString(json, ref index);
        }
        // Any other start must be one of the three words, matched case-sensitively by ordinal
        // compare. true and false come back as boxed bools.
        foreach (var word in new[] {"true", "false", "null"})
        {
            if (string.CompareOrdinal(json, index, word, 0, word.Length) == 0)
            {
                index += word.Length;
                return word == "null" ? null : (object) (word == "true");
            }
        }
        // Everything else is tried as a number.
        return ParseNumber(json, ref index);
    }

    private static Hashtable ParseObject(string json, ref int index)
    {
        var table = new Hashtable();
        // Skips the opening brace.
        index++;
        if (Next(json, ref index) == '}')
        {
            index++;
            return table;
        }
        while (true)
        {
            // Keys must be quoted strings, so a trailing comma as in {"a":1,} is malformed.
            if (Next(json, ref index) != '"')
            {
                throw new MalformedJsonException();
            }
            string key = ParseString(json, ref index);
            Expect(json, ref index, ':');
            // A repeated key keeps the last value.
            table[key] = ParseValue(json, ref index);
            if (Next(json, ref index) == '}')
            {
                index++;
                return table;
            }
            Expect(json, ref index, ',');
        }
    }

    private static ArrayList ParseArray(string json, ref int index)
    {
        var list = new ArrayList();
        // Skips the opening bracket. [1,] is malformed because the ] is then parsed as a number.
        index++;
        if (Next(json, ref index) == ']')
        {
            index++;
            return list;
        }
        while (true)
        {
            list.Add(ParseValue(json, ref index));
            if (Next(json, ref index) == ']')
            {
                index++;
                return list;
            }
            Expect(json, ref index, ',');
        }
    }

    private static string ParseString(string json, ref int index)
    {
        var sb = new StringBuilder();
        // Skips the opening quote; reaching the end without a closing quote throws.
        index++;
        while (index < json.Length)
        {
            char c = json[index++];
            if (c == '"')
            {
                return sb.ToString();
            }
            if (c != '\\')
            {
                sb.Append(c);
                continue;
            }
            if (index >= json.Length)
            {
                break;
            }
            c = json[index++];
            // The escape letter's position picks the same position in the output table: n at
            // position 5 gives a newline.
            int escape = "\"\\/bfnrt".IndexOf(c);
            if (escape >= 0)
            {
                sb.Append("\"\\/\b\f\n\r\t"[escape]);
            }
            else if (c == 'u' && index + 4 <= json.Length &&
                int.TryParse(json.Substring(index, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int code))
            {
                sb.Append((char) code);
                index += 4;
            }
            else
            {
                // Any other escape letter is malformed.
                break;
            }
        }
        throw new MalformedJsonException();
    }

    private static double ParseNumber(string json, ref int index)
    {
        int start = index;
        // Takes the longest run of sign, digit, dot and exponent characters and lets
        // double.TryParse judge it: -1.5e2 gives -150. An empty run, as at a stray letter, fails
        // and throws.
        while (index < json.Length && "+-0123456789.eE".IndexOf(json[index]) >= 0)
        {
            index++;
        }
        double value;
        // The invariant culture keeps . as the decimal point whatever the device locale.
        if (!double.TryParse(json.Substring(start, index - start), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
        {
            throw new MalformedJsonException();
        }
        return value;
    }
}
