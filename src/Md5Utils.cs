/*
 * Computes MD5 digests as lowercase hex text, of a string's UTF-8 bytes or of a file streamed from
 * disk, and checks a file against an expected digest.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public static class Md5Utils
{
    public static string GetMD5(string s)
    {
        using (var md5 = MD5.Create())
        {
            return ToHex(md5.ComputeHash(Encoding.UTF8.GetBytes(s)));
        }
    }

    public static bool CheckFileMD5(string path, string md5)
    {
        using (var hash = MD5.Create())
        using (var stream = File.OpenRead(path))
        {
            // Case is ignored, so an expected digest written in uppercase hex also matches.
            return string.Equals(ToHex(hash.ComputeHash(stream)), md5, StringComparison.OrdinalIgnoreCase);
        }
    }

    private static string ToHex(byte[] bytes)
    {
        var sb = new StringBuilder();
        foreach (var b in bytes)
            sb.Append(b.ToString("x2"));
        return sb.ToString();
    }
}
