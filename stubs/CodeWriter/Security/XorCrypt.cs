// Stand-in for the framework's CodeWriter.Security.Crypt.XorCrypt (plain replacement): XOR of
// the bytes with the key's UTF-8 bytes, repeated. The same call encrypts and decrypts; an empty
// key leaves the bytes as they are.
using System;
using System.Text;

namespace CodeWriter.Security.Crypt
{
    public sealed class XorCrypt
    {
        private readonly byte[] m_key;

        public XorCrypt(string key)
        {
            m_key = Encoding.UTF8.GetBytes(key ?? string.Empty);
        }

        public byte[] Encrypt(byte[] data)
        {
            var result = new byte[data.Length];
            for (var i = 0; i < data.Length; i++)
            {
                result[i] = m_key.Length == 0 ? data[i] : (byte) (data[i] ^ m_key[i % m_key.Length]);
            }
            return result;
        }

        public byte[] Decrypt(byte[] data)
        {
            return Encrypt(data);
        }

        // UTF-8 text, XORed, as Base64.
        public string EncryptString(string text)
        {
            return Convert.ToBase64String(Encrypt(Encoding.UTF8.GetBytes(text)));
        }

        // The reverse of EncryptString.
        public string DecryptString(string base64)
        {
            return Encoding.UTF8.GetString(Decrypt(Convert.FromBase64String(base64.Trim())));
        }
    }
}
