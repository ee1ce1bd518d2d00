/*
 * Shared response checks for requests that build their own forms. IsErrorResponse flags a reply as
 * an error, and GetResponseErrorCode extracts its "error" field for messages.
 */
using System;

public static class RequestHelper
{
    public static bool IsErrorResponse(string response)
    {
        return string.IsNullOrEmpty(response) || response.Contains("error") || !response.StartsWith("{");
    }

    public static string GetResponseErrorCode(string response)
    {
        // The result stays "undefined" unless the reply starts with "{" and contains "error".
        // Parse failures are swallowed and also give "undefined", and string.Concat turns a null
        // field into an empty string.
        var errorCode = "undefined";
        try
        {
            if (!string.IsNullOrEmpty(response) && response.StartsWith("{"))
            {
                if (response.Contains("error"))
                    errorCode = string.Concat(JsonUtils.ForceGetHashtable(JSON.JsonDecode(response))["error"]);
            }
        }
        catch (Exception)
        {
        }
        return errorCode;
    }
}
