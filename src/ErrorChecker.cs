/// <summary>
/// Treats any response that contains the case-sensitive text error anywhere as an error.
/// </summary>
public static class ErrorChecker
{
    public static bool IsError(string json)
    {
        return json.Contains("error");
    }
}
