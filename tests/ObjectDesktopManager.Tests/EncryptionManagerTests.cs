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
        public void StoredValueDecryptsToWhatWasEncrypted()
        {
            var encrypted = EncryptionManager.EncryptString(Token, Passphrase);
            var again = EncryptionManager.EncryptString(Token, Passphrase);

            // A random IV each time: the same text never gives the same stored value.
            Assert.NotEqual(encrypted, again);
            Assert.DoesNotContain(Token, encrypted);
            Assert.Equal(Token, EncryptionManager.DecryptString(encrypted, Passphrase));
            Assert.Equal(Token, EncryptionManager.DecryptString(again, Passphrase));
        }

        [Fact]
        public void LegacyValueStillDecrypts()
        {
            // Token as an earlier build stored it (TripleDES, MD5 key of Passphrase).
            Assert.Equal(Token, EncryptionManager.DecryptString("2uxDThLhazpAh0687gwZLg==", Passphrase));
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
