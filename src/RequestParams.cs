/*
 * Holds string and int request parameters by name and turns them into a WWWForm, either explicitly
 * or through the implicit conversion. This lets BaseRemoteRequest pass it where a form is
 * expected.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Random = UnityEngine.Random;

public class RequestParams
{
    private readonly Dictionary<string, object> _params = new Dictionary<string, object>();

    public void AddField(string key, string value)
    {
        // Dictionary.Add throws ArgumentException on a repeated key, so each parameter name can be
        // added only once per request.
        _params.Add(key, value);
    }

    public void AddField(string key, int value)
    {
        _params.Add(key, value);
    }

    public Dictionary<string, object> Fields { get { return _params; } }

    /// <summary>
    /// Each conversion builds a new WWWForm from the current fields.
    /// </summary>
    public static implicit operator WWWForm(RequestParams p)
    {
        return p.ToWWWForm();
    }

    public override string ToString()
    {
        var stringBuilder = new StringBuilder();
        foreach (var pair in _params)
        {
            stringBuilder.Append(pair.Key);
            stringBuilder.Append(":");
            stringBuilder.Append(pair.Value);
            stringBuilder.Append("\n");
        }
        return stringBuilder.ToString();
    }

    public WWWForm ToWWWForm()
    {
        var form = new WWWForm();
        foreach (var pair in _params)
        {
            // Int values keep the int overload of AddField. Anything else is sent through
            // ToString.
            if (pair.Value is int)
            {
                form.AddField(pair.Key, (int) pair.Value);
            }
            else
            {
                form.AddField(pair.Key, pair.Value.ToString());
            }
        }
        return form;
    }
}
