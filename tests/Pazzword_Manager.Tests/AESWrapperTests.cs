/*
 * Checks AESWrapper against the platform's AES in ECB mode with no padding: the key is the
 * passphrase's first 32 ASCII bytes, zero-filled when shorter, so lengths 5 and 2050 cover both
 * cases. The 21-byte input comes back zero-padded to 32 bytes, two AES blocks.
 */
using System.Security.Cryptography;
using System.Text;
using Xunit;

namespace Pazzword_Manager.Tests
{
    public class AESWrapperTests
    {
        [Theory]
        [InlineData(5)]
        [InlineData(2050)]
        public void EncryptMatchesAesEcbAndDecryptGivesDataBackPadded(int passphraseLength)
        {
            string passphrase = new string('k', passphraseLength - 1) + "!";
            byte[] data = Encoding.ASCII.GetBytes("twenty-one bytes here");
            AESWrapper aes = new AESWrapper();
            aes.Init(passphrase);

            byte[] encrypted = aes.Encrypt(data);

            byte[] key = new byte[32];
            Array.Copy(Encoding.ASCII.GetBytes(passphrase), key, Math.Min(32, passphrase.Length));
            using Aes reference = Aes.Create();
            reference.Key = key;
            byte[] padded = new byte[32];
            data.CopyTo(padded, 0);
            Assert.Equal(reference.EncryptEcb(padded, PaddingMode.None), encrypted);
            Assert.Equal(padded, aes.Decrypt(encrypted));
        }
    }
}
