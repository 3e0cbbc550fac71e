using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace MFPAdminInterface
{
    /// <summary>
    /// Encrypts a settings stream with a password: AES with a key and IV derived by PBKDF2 from the
    /// password and a random salt. The output holds the salt, a check value of the password, then
    /// the cipher text, so a wrong password is refused before anything is decrypted.
    /// </summary>
    public static class EncryptStream
    {
        const int SaltSize = 16;
        const int CheckSize = 16;
        const int Iterations = 10000;

        /// <summary>
        /// Encrypts all of input, from its start, into output.
        /// </summary>
        public static void Encrypt(MemoryStream input, FileStream output, string password)
        {
            byte[] salt = new byte[SaltSize];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(salt);
            }
            using (Aes aes = CreateAes(password, salt, out byte[] check))
            {
                output.Write(salt, 0, salt.Length);
                output.Write(check, 0, check.Length);
                using (CryptoStream cs = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    byte[] data = input.ToArray();
                    cs.Write(data, 0, data.Length);
                    cs.FlushFinalBlock();
                }
            }
        }

        /// <summary>
        /// Decrypts input into output and leaves output at position 0. A wrong password or a
        /// damaged file throws CryptographicException.
        /// </summary>
        public static void Decrypt(FileStream input, MemoryStream output, string password)
        {
            byte[] salt = ReadExactly(input, SaltSize);
            byte[] storedCheck = ReadExactly(input, CheckSize);
            using (Aes aes = CreateAes(password ?? "", salt, out byte[] check))
            {
                for (int i = 0; i < CheckSize; i++)
                {
                    if (check[i] != storedCheck[i])
                        throw new CryptographicException("Wrong password");
                }
                using (CryptoStream cs = new CryptoStream(input, aes.CreateDecryptor(), CryptoStreamMode.Read))
                {
                    cs.CopyTo(output);
                }
            }
            output.Seek(0, SeekOrigin.Begin);
        }

        static Aes CreateAes(string password, byte[] salt, out byte[] check)
        {
            using (Rfc2898DeriveBytes kdf = new Rfc2898DeriveBytes(password, salt, Iterations))
            {
                // One call for all three, so the split does not depend on how a platform continues
                // the derived stream between calls.
                byte[] bytes = kdf.GetBytes(32 + 16 + CheckSize);
                Aes aes = Aes.Create();
                aes.Key = bytes.Take(32).ToArray();
                aes.IV = bytes.Skip(32).Take(16).ToArray();
                check = bytes.Skip(48).ToArray();
                return aes;
            }
        }

        static byte[] ReadExactly(Stream s, int count)
        {
            byte[] buffer = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = s.Read(buffer, read, count - read);
                if (n == 0)
                    throw new CryptographicException("File too short");
                read += n;
            }
            return buffer;
        }
    }
}
