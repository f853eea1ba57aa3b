/*
 * Hashes and checks passwords. HashPassword derives a PBKDF2 key from the text using a new random
 * salt, packs the salt and then the key into Base64, puts a marker and the iteration count in
 * front, and passes the result through Encrypt. CheckPassword reverses these steps: it calls
 * Decrypt, checks the marker, splits off the count and the bytes, derives the key again from the
 * stored salt, and compares the bytes. Only strings made by HashPassword fit the layout it
 * expects.
 */
using System;
using System.Linq;
using System.Security.Cryptography;

namespace Midavo.Extensions
{
    public static class Password
    {
        /// <summary>
        /// Sizes are in bytes. CheckPassword splits the stored array with these same sizes, so
        /// changing SaltSize or HashSize breaks existing hashes. Iterations is written into each
        /// hash, so changing it still lets old hashes check.
        /// </summary>
        private const int SaltSize = 32, HashSize = 20, Iterations = 10000;

        private static string BOGUS = "72912E07D2B14167AC45A2A22E310018";
        private const string HashPrefix = "MDIHASH";

        public static string GetBogusPassword() => BOGUS;

        /// <summary>
        /// Gerar Hash SHA1 do texto
        /// </summary>
        /// <param name="Value"></param>
        /// <returns></returns>
        public static string HashPassword(this string Value)
        {
            //1. Create PBKDF2 Hash
            if (string.IsNullOrEmpty(Value))
                return null;
            // Passing a salt size rather than a salt makes the constructor generate a random salt,
            // so hashing the same text twice gives different results.
            using (var Hash = new Rfc2898DeriveBytes(Value, SaltSize) { IterationCount = Iterations })
            {
                var HashResult = Hash.GetBytes(HashSize);
                var Salt = Hash.Salt;

                //2. Compose new array to store hash + salt
                var HashBytes = new byte[SaltSize + HashSize];
                Array.Copy(Salt, 0, HashBytes, 0, SaltSize);
                Array.Copy(HashResult, 0, HashBytes, SaltSize, HashSize);

                //3. Encrypt Hash
                var StringValue = Convert.ToBase64String(HashBytes);
                // The plain form is "#MDIHASH#10000#" followed by the Base64 of the 52 bytes, with
                // the 32 salt bytes first.
                return $"#{HashPrefix}#{Iterations}#{StringValue}".Encrypt();
            }
        }

        /// <summary>
        /// Validar se Hash e Password são parecidos
        /// </summary>
        /// <param name="Value"></param>
        /// <param name="Password"></param>
        public static bool CheckPassword(this string Value, string Password)
        {
            try
            {
                if (string.IsNullOrEmpty(Password) || string.IsNullOrEmpty(Value))
                    return false;
                Value = Value.Decrypt();
                if (!Value.StartsWith($"#{HashPrefix}#"))
                    return false;
                // With the marker removed, "10000#…" splits into exactly two parts, because Base64
                // never contains '#'.
                var HashSplit = Value.Replace($"#{HashPrefix}#", "").Split('#');
                if (HashSplit.Length == 2)
                {
                    var Iterations = HashSplit.First().ToInt();
                    var HashBytes = Convert.FromBase64String(HashSplit.Last());
                    var HashResult = new byte[HashSize];
                    var Salt = new byte[SaltSize];
                    Array.Copy(HashBytes, 0, Salt, 0, SaltSize);
                    Array.Copy(HashBytes, SaltSize, HashResult, 0, HashSize);
                    using (var Hash = new Rfc2898DeriveBytes(Password, Salt) { IterationCount = Iterations })
                    {
                        var Codigo = Hash.GetBytes(HashSize);
                        return Codigo.SequenceEqual(HashResult);
                    }
                }
                return false;
            }
            catch
            {
                // Any failure is reported as a mismatch, including a failed Decrypt or ToInt, bad
                // Base64 or a byte array that is too short.
                return false;
            }
        }
    }
}
