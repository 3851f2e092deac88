/*
 * Encrypts strings under a passphrase into text tokens and turns those tokens back into strings.
 * EncryptString always writes the prefixed AES form. The key is the SHA-256 hash of the
 * passphrase, a fresh IV is stored in front of the ciphertext, and the whole payload is
 * Base64-encoded. DecryptString looks at the prefix to choose a path: prefixed tokens go through
 * FipsDecrypt with the same key derivation, and everything else takes the TripleDES path. A value
 * round-trips only when both sides are given the same passphrase.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Object_Desktop_Manager
{
    /// <summary>
    /// Holds no state; every member is static, so calls from any thread build their own cipher
    /// objects.
    /// </summary>
    public class EncryptionManager
    {
        /// <summary>
        /// Values written by this build carry this prefix and are AES based (CBC with a random
        /// IV). Anything without the prefix is the legacy format (TripleDES with an MD5-derived
        /// key), which is still read so already-stored values (license/machine keys) keep
        /// decrypting, and is no longer written.
        /// </summary>
        private const string FIPS_PREFIX = "FIPS1:";

        /// <summary>
        /// The IV is random on each call, so encrypting the same text twice gives different tokens,
        /// and callers cannot compare tokens to test for equal plaintext. For example, a 5-byte
        /// message pads to one 16-byte block; with the 16-byte IV that is 32 bytes, 44 Base64
        /// characters, and 50 characters with the prefix.
        /// </summary>
        public static string EncryptString(string Message, string Passphrase)
        {
            return FIPS_PREFIX + Convert.ToBase64String(FipsEncrypt(Message, Passphrase));
        }

        /// <summary>
        /// The prefix test is ordinal and case-sensitive. Bad Base64 throws FormatException, and a
        /// wrong passphrase usually surfaces as a CryptographicException from padding removal.
        /// </summary>
        public static string DecryptString(string Message, string Passphrase)
        {
            if (Message != null && Message.StartsWith(FIPS_PREFIX, StringComparison.Ordinal))
            {
                return FipsDecrypt(Convert.FromBase64String(Message.Substring(FIPS_PREFIX.Length)), Passphrase);
            }

            byte[] results;
            UTF8Encoding UTF8 = new UTF8Encoding();
            MD5CryptoServiceProvider hashProvider = new MD5CryptoServiceProvider();
            // The 16-byte MD5 digest is used directly as a two-key TripleDES key, so a given
            // passphrase always maps to the same key.
            byte[] TDESKey = hashProvider.ComputeHash(UTF8.GetBytes(Passphrase));

            // Setup the decoder
            TripleDESCryptoServiceProvider TDESAlgorithm = new TripleDESCryptoServiceProvider();
            TDESAlgorithm.Key = TDESKey;
            // ECB and PKCS7 have to match how the stored legacy values were written; changing
            // either would stop them decrypting.
            TDESAlgorithm.Mode = CipherMode.ECB;
            TDESAlgorithm.Padding = PaddingMode.PKCS7;

            byte[] DataToDecrypt = Convert.FromBase64String(Message);
            // Attempt to decrypt the string
            try
            {
                ICryptoTransform Decryptor = TDESAlgorithm.CreateDecryptor();
                // If padding fails, typically because the passphrase is wrong or the data is
                // corrupted, this throws, and the finally block still clears the key material.
                results = Decryptor.TransformFinalBlock(DataToDecrypt, 0, DataToDecrypt.Length);
            }
            finally
            {
                // Clear the TripleDes and Hashprovider services of any sensitive 
                // information
                TDESAlgorithm.Clear();
                hashProvider.Clear();
            }
            // Return the decrypted string in UTF8 format
            return UTF8.GetString(results);
        }

        /// <summary>
        /// A null message is encrypted as an empty string. Even an empty message yields one full
        /// padding block, so the payload is at least 32 bytes.
        /// </summary>
        private static byte[] FipsEncrypt(string message, string passphrase)
        {
            UTF8Encoding utf8 = new UTF8Encoding();
            using (AesCryptoServiceProvider aes = new AesCryptoServiceProvider())
            {
                aes.Key = DeriveAesKey(passphrase);
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                // The IV has to exist before CreateEncryptor, which captures the current IV.
                // Because the IV is stored in the payload, decryption needs no other state.
                aes.GenerateIV();

                try
                {
                    byte[] plain = utf8.GetBytes(message ?? string.Empty);
                    using (ICryptoTransform encryptor = aes.CreateEncryptor())
                    {
                        byte[] cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);

                        // Layout: [IV][ciphertext]
                        byte[] payload = new byte[aes.IV.Length + cipher.Length];
                        // The IV goes first because FipsDecrypt reads the first BlockSize/8 bytes
                        // back as the IV.
                        Buffer.BlockCopy(aes.IV, 0, payload, 0, aes.IV.Length);
                        Buffer.BlockCopy(cipher, 0, payload, aes.IV.Length, cipher.Length);
                        return payload;
                    }
                }
                finally
                {
                    aes.Clear();
                }
            }
        }

        private static string FipsDecrypt(byte[] payload, string passphrase)
        {
            UTF8Encoding utf8 = new UTF8Encoding();
            using (AesCryptoServiceProvider aes = new AesCryptoServiceProvider())
            {
                int ivLength = aes.BlockSize / 8;
                // BlockSize is 128, so ivLength is 16. A payload of 16 bytes or fewer cannot hold
                // any ciphertext and is rejected here; shorter malformed payloads above 16 bytes
                // fail later, in TransformFinalBlock.
                if (payload == null || payload.Length <= ivLength)
                {
                    throw new CryptographicException("Encrypted value is too short to contain an initialization vector.");
                }

                byte[] iv = new byte[ivLength];
                Buffer.BlockCopy(payload, 0, iv, 0, ivLength);

                aes.Key = DeriveAesKey(passphrase);
                // Key and IV are set before CreateDecryptor, which captures both.
                aes.IV = iv;
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;

                try
                {
                    using (ICryptoTransform decryptor = aes.CreateDecryptor())
                    {
                        // Decryption starts at offset ivLength, which skips the IV prefix written
                        // by FipsEncrypt.
                        byte[] plain = decryptor.TransformFinalBlock(payload, ivLength, payload.Length - ivLength);
                        return utf8.GetString(plain);
                    }
                }
                finally
                {
                    aes.Clear();
                }
            }
        }

        /// <summary>
        /// Machine-local key derivation only. Avoids MD5, which fails on
        /// FIPS-enforced machines.
        /// </summary>
        private static byte[] DeriveAesKey(string passphrase)
        {
            // SHA-256 yields 32 bytes, which selects AES-256. A null passphrase is hashed as
            // empty, so null and "" produce the same key.
            UTF8Encoding utf8 = new UTF8Encoding();
            using (SHA256CryptoServiceProvider sha = new SHA256CryptoServiceProvider())
            {
                return sha.ComputeHash(utf8.GetBytes(passphrase ?? string.Empty));
            }
        }
    }
}
