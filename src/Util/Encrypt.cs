using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Cheetah_VPN_Windows.Util
{
    /// <summary>
    /// The API protocol's encoding: MD5 signs as lower-case hex, and AES-CBC with PKCS7 padding
    /// takes the key and IV strings as UTF-8 bytes and carries the cipher text as Base64.
    /// </summary>
    class Encrypt
    {
        public static string MD5Hash(string text)
        {
            using (MD5 md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
        }

        public static string EncryptString(string text, string key, string iv)
        {
            byte[] plain = Encoding.UTF8.GetBytes(text);
            using (Aes aes = CreateAes(key, iv))
            using (ICryptoTransform encryptor = aes.CreateEncryptor())
                return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
        }

        public static string Decrypt(string base64, string key, string iv)
        {
            byte[] cipher = Convert.FromBase64String(base64);
            using (Aes aes = CreateAes(key, iv))
            using (ICryptoTransform decryptor = aes.CreateDecryptor())
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
        }

        static Aes CreateAes(string key, string iv)
        {
            Aes aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            aes.Key = Encoding.UTF8.GetBytes(key);
            aes.IV = Encoding.UTF8.GetBytes(iv);
            return aes;
        }
    }
}
