using System.Security.Cryptography;

namespace MFPAdminInterface
{
    /// <summary>
    /// Salted PBKDF2 password hashes, as stored for administrators.
    /// </summary>
    public class Hash
    {
        const int SaltSize = 16;
        const int HashSize = 32;
        const int Iterations = 10000;

        public byte[] HashPassword(string pin, out byte[] salt)
        {
            salt = new byte[SaltSize];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(salt);
            }
            return Derive(pin, salt);
        }

        /// <summary>
        /// False when the salt or hash is missing or the password does not give the hash.
        /// </summary>
        public bool CheckHashPassword(string password, byte[] salt, byte[] hash)
        {
            if (salt == null || hash == null || password == null)
                return false;
            byte[] test = Derive(password, salt);
            if (test.Length != hash.Length)
                return false;
            int diff = 0;
            for (int i = 0; i < test.Length; i++)
                diff |= test[i] ^ hash[i];
            return diff == 0;
        }

        static byte[] Derive(string password, byte[] salt)
        {
            using (Rfc2898DeriveBytes kdf = new Rfc2898DeriveBytes(password, salt, Iterations))
            {
                return kdf.GetBytes(HashSize);
            }
        }
    }
}
