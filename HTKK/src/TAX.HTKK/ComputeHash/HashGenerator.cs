using System;
using System.Security.Cryptography;
using System.Text;

namespace TAX.HTKK.ComputeHash
{
    /// <summary>The integrity key written with an exported declaration: HMAC-SHA256 of its text under a key, in hex.</summary>
    public static class HashGenerator
    {
        public static string GenerateKey(string text, string key)
        {
            using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(key ?? "")))
            {
                byte[] hash = hmac.ComputeHash(Encoding.UTF8.GetBytes(text ?? ""));
                StringBuilder sb = new StringBuilder();
                foreach (byte b in hash)
                    sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }
    }
}
