/*
 * Turns a string into hex text that can be turned back only on the same machine, using Windows
 * DPAPI in LocalMachine scope with fresh random entropy for each call, and reverses that.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace MelmeNex
{
    public class SecString
    {

        /// <summary>
        /// The output is 40 uppercase hex characters holding the 20 entropy bytes, followed by the
        /// hex of the DPAPI output. Encrypting the same text twice therefore gives different
        /// strings.
        /// </summary>
        public static string Encrypt(string rs)
        {
            byte[] entropy = new byte[20];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(entropy);
            }
            byte[] unCipheredbyte = UTF8Encoding.UTF8.GetBytes(rs);
            byte[] cypher = ProtectedData.Protect(unCipheredbyte, entropy, DataProtectionScope.LocalMachine);
            return ByteArrayToHexString(entropy).ToUpper() + ByteArrayToHexString(cypher).ToUpper();
        }

        /// <summary>
        /// Splits at character 40 to recover the entropy, then unprotects the rest. Any failure
        /// returns an empty string instead of throwing, including input shorter than 40 characters,
        /// bad hex, or data protected on another machine.
        /// </summary>
        public static string Decrypt(string rs)
        {
            try
            {
                string entropyS = rs.Substring(0, 40);
                string cipher = rs.Substring(40, (rs.Length - 40));
                byte[] entropyB = HexStringToByteArray(entropyS);
                byte[] cipherB = HexStringToByteArray(cipher);
                byte[] result = ProtectedData.Unprotect(cipherB, entropyB, DataProtectionScope.LocalMachine);
                return UTF8Encoding.UTF8.GetString(result);
            }
            catch
            {
              return "";
            }
        }




        static string ByteArrayToHexString(byte[] bytes)
        {
            StringBuilder hex = new StringBuilder(bytes.Length * 2);
            foreach (byte b in bytes)
                hex.AppendFormat("{0:x2}", b);
            return hex.ToString();
        }

        /// <summary>
        /// Reads two characters per byte, so with an odd length the last character is ignored.
        /// Base-16 parsing accepts both upper- and lowercase digits.
        /// </summary>
        static byte[] HexStringToByteArray(string hex)
        {
            int NumberChars = hex.Length / 2;
            byte[] bytes = new byte[NumberChars];
            using (var sr = new StringReader(hex))
            {
                for (int i = 0; i < NumberChars; i++)
                    bytes[i] = Convert.ToByte(new string(new char[] { (char)sr.Read(), (char)sr.Read() }), 16);
            }
            return bytes;
        }
    }

}
