using System;

public static class StringExtensions
{
    /// <summary>
    /// Reads a date saved with DateTime.ToString() in the current culture; a missing or unreadable
    /// one gives the current time.
    /// </summary>
    public static DateTime ParseDateTimeOrGetNow(this string value)
    {
        DateTime result;
        return DateTime.TryParse(value, out result) ? result : DateTime.Now;
    }
}
