using System;
using System.Reflection;
using System.Security.Cryptography;
using Xunit;

namespace Object_Desktop_Manager.Tests
{
    /// <summary>
    /// The stored token and product key of jobs 4 and 5 are kept with EncryptionManager.
    /// </summary>
    public class EncryptionManagerTests
    {
        private const string Passphrase = "S-1-5-21-1111111111-2222222222-3333333333";
        private const string Token = "token-6f1c2d9e";

        [Fact]
        public void LegacyValueDecryptsToWhatWasEncrypted()
        {
            var encrypted = EncryptionManager.EncryptString(Token, Passphrase);

            Assert.DoesNotContain(Token, encrypted);
            Assert.Equal(Token, EncryptionManager.DecryptString(encrypted, Passphrase));
        }

        [Fact]
        public void FipsPrefixedValueDecryptsToWhatWasEncrypted()
        {
            // The AES form is written only where MD5 is unavailable, so it is made directly here.
            var fipsEncrypt = typeof(EncryptionManager).GetMethod("FipsEncrypt", BindingFlags.NonPublic | BindingFlags.Static);
            var payload = (byte[])fipsEncrypt.Invoke(null, new object[] { Token, Passphrase });

            Assert.Equal(Token, EncryptionManager.DecryptString("FIPS1:" + Convert.ToBase64String(payload), Passphrase));
        }

        [Fact]
        public void WrongPassphraseDoesNotGiveTheTextBack()
        {
            var encrypted = EncryptionManager.EncryptString(Token, Passphrase);

            string decrypted = null;
            try
            {
                decrypted = EncryptionManager.DecryptString(encrypted, Passphrase + "0");
            }
            catch (CryptographicException)
            {
            }
            Assert.NotEqual(Token, decrypted);
        }
    }
}
