/*
 * Hashes the UTF-8 bytes of a string with MD5 and returns 32 lowercase hex characters without
 * dashes.
 */
using System;
using System.Security.Cryptography;
using System.Text;

class HashUtils
{
    public static string MD5(string str)
    {
        var provider = new MD5CryptoServiceProvider();
        var bytes = provider.ComputeHash(Encoding.UTF8.GetBytes(str));
        return BitConverter.ToString(bytes).Replace("-", string.Empty).ToLower();
    }
}
