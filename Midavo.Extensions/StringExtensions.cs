using System;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Midavo.Extensions
{
    /// <summary>
    /// Extension methods for strings.
    /// </summary>
    public static class StringExtensions
    {
        const string CRYPT_KEY = "Midavo.Extensions";
        const string CHARS = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
        static readonly Random random = new Random();

        /// <summary>
        /// Acrescenta ao texto caracteres alfanuméricos aleatórios
        /// </summary>
        /// <param name="Value">Texto inicial</param>
        /// <param name="Length">Número de caracteres a acrescentar</param>
        /// <returns></returns>
        public static string Random(this string Value, int Length)
        {
            lock (random)
            {
                return Value + new string(Enumerable.Range(0, Length).Select(i => CHARS[random.Next(CHARS.Length)]).ToArray());
            }
        }

        /// <summary>
        /// Baralha os caracteres do texto
        /// </summary>
        /// <param name="Value">Texto</param>
        /// <returns></returns>
        public static string Shuffle(this string Value)
        {
            lock (random)
            {
                return new string(Value.OrderBy(c => random.Next()).ToArray());
            }
        }

        /// <summary>
        /// Determina se o texto é um número
        /// </summary>
        /// <param name="Value">Texto</param>
        /// <returns></returns>
        public static bool IsNumeric(this string Value)
        {
            return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out _);
        }
    

        /// <summary>
        /// Converte o texto em inteiro, 0 quando não é um número
        /// </summary>
        public static int ToInt(this string Value)
        {
            return int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int Result) ? Result : 0;
        }

        /// <summary>
        /// Remove do fim do texto todas as repetições de TrimString
        /// </summary>
        public static string TrimEnd(this string Value, string TrimString)
        {
            if (string.IsNullOrEmpty(TrimString))
                return Value;
            while (Value.EndsWith(TrimString, StringComparison.Ordinal))
                Value = Value.Substring(0, Value.Length - TrimString.Length);
            return Value;
        }

        /// <summary>
        /// Cifra o texto (AES) e devolve-o em Base64
        /// </summary>
        public static string Encrypt(this string Value)
        {
            using (var Aes = CreateAes())
            using (var Encryptor = Aes.CreateEncryptor())
            {
                var Bytes = Encoding.UTF8.GetBytes(Value);
                return Convert.ToBase64String(Encryptor.TransformFinalBlock(Bytes, 0, Bytes.Length));
            }
        }

        /// <summary>
        /// Decifra um texto cifrado com Encrypt
        /// </summary>
        public static string Decrypt(this string Value)
        {
            using (var Aes = CreateAes())
            using (var Decryptor = Aes.CreateDecryptor())
            {
                var Bytes = Convert.FromBase64String(Value);
                return Encoding.UTF8.GetString(Decryptor.TransformFinalBlock(Bytes, 0, Bytes.Length));
            }
        }

        static Aes CreateAes()
        {
            var Aes = System.Security.Cryptography.Aes.Create();
            using (var Sha = SHA256.Create())
            {
                var Key = Sha.ComputeHash(Encoding.UTF8.GetBytes(CRYPT_KEY));
                Aes.Key = Key;
                Aes.IV = Key.Take(16).ToArray();
            }
            return Aes;
        }
    }
}
