using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public static class Md5Utils
{
    public static string GetMD5(string s)
    {
        return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(s))).ToLowerInvariant();
    }

    public static bool CheckFileMD5(string path, string md5)
    {
        using (var stream = File.OpenRead(path))
        {
            return string.Equals(Convert.ToHexString(MD5.HashData(stream)), md5, StringComparison.OrdinalIgnoreCase);
        }
    }
}
