/*
 * Encrypts and decrypts byte arrays with AES in 16-byte blocks, using a key taken from the ASCII
 * bytes of a string. Init must run first, because it builds the key and the two ciphers that every
 * later call reuses, one set up for encrypting and one for decrypting. Encrypt pads the input to a
 * block boundary and sends each 16-byte block through EncryptChunk. Decrypt sends each block of a
 * copy of its input through DecryptChunk. Both write each result back at its block's offset.
 */
using System.Text;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.IO;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;

namespace Pazzword_Manager
{
    class AESWrapper
    {
        private KeyParameter cryptKey;
        /// <summary>
        /// Created once in Init and shared by every EncryptChunk call, so all blocks are encrypted
        /// under the same key.
        /// </summary>
        private IBufferedCipher writeCipher;
        private IBufferedCipher readCipher;

        internal void Init(string key)
        {
            this.Init(GetBytes(key));
        }

        private void Init(byte[] keyBytes)
        {
            // A key that is not exactly 32 bytes (256 bits) is passed to Utility.Realloc with a
            // length of 32. A 10-character key is therefore resized rather than rejected.
            if (keyBytes.Length * 8 != 256)
                keyBytes = Utility.Realloc(keyBytes, 32);

            this.cryptKey = ParameterUtilities.CreateKeyParameter("AES", keyBytes);
            this.writeCipher = CipherUtilities.GetCipher("AES/ECB/NoPadding");
            this.writeCipher.Init(true, this.cryptKey);
            this.readCipher = CipherUtilities.GetCipher("AES/ECB/NoPadding");
            this.readCipher.Init(false, this.cryptKey);
        }

        private static byte[] GetBytes(string key)
        {
            return Encoding.ASCII.GetBytes(key);
        }

        public byte[] Encrypt(byte[] data)
        {
            // A 20-byte input has remainder 4, so it grows to 20 + 16 - 4 = 32 bytes, which is two
            // blocks. An input already on a boundary comes back as the caller's own array and is
            // handed to Utility.ReplaceBytes directly.
            byte[] encData = ReallocBlockBoundary(data);
            for (int i = 0; i < encData.Length; i += 16)
            {
                byte[] chunk = Utility.GetBytes(encData, i, i + 16);
                chunk = EncryptChunk(chunk);
                if (chunk == null)
                    return null;
                Utility.ReplaceBytes(encData, i, chunk);
            }
            return encData;
        }

        public byte[] Decrypt(byte[] data)
        {
            if (data == null)
                return null;
            // Results go into a copy, so the caller's array is left unchanged. A null from any
            // block discards the whole result.
            byte[] decData = new byte[data.Length];
            for (int i = 0; i < data.Length; i++)
                decData[i] = data[i];
            for (int i = 0; i < data.Length; i += 16)
            {
                byte[] chunk = Utility.GetBytes(data, i, i + 16);
                chunk = DecryptChunk(chunk);
                if (chunk == null)
                    return null;
                Utility.ReplaceBytes(decData, i, chunk);
            }
            return decData;
        }

        private byte[] ReallocBlockBoundary(byte[] data)
        {
            int remainder = data.Length % 16;

            if (remainder == 0)
                return data;

            return Utility.Realloc(data, data.Length + 16 - remainder);
        }

        private byte[] EncryptChunk(byte[] data)
        {
            // AES (Rijndael algorithm) encryption as implemented by BouncyCastle.
            MemoryStream memoryStream = new MemoryStream();
            CipherStream cs = new CipherStream(memoryStream, null, this.writeCipher);

            // Encrypt the first half of the bytes as-is.
            for (int i = 0; i != data.Length / 2; ++i)
                cs.WriteByte(data[i]);

            // Encrypt the second half in a single write.
            cs.Write(data, data.Length / 2, data.Length - data.Length / 2);

            // Closing the CipherStream finishes the cipher and writes the final output into
            // memoryStream. The ciphertext is only complete after this, and ToArray still works on
            // the closed MemoryStream.
            cs.Close();
            return memoryStream.ToArray();
        }

        private byte[] DecryptChunk(byte[] data)
        {
            // AES (Rijndael algorithm) decryption as described in
            // EncryptChunk(byte[]), above.
            BinaryReader br = new BinaryReader(new CipherStream(new MemoryStream(data, false), this.readCipher, null));
            byte[] outData = new byte[data.Length];

            // Read the first half of the ciphertext verbatim.
            for (int i = 0; i != data.Length / 2; ++i)
                outData[i] = br.ReadByte();

            // For a 16-byte chunk, the loop above reads 8 bytes and ReadBytes supplies the other
            // 8. ReadBytes returns fewer only if the stream ends early, and that case returns
            // null, which Decrypt passes on.
            int remaining = outData.Length - data.Length / 2;
            byte[] partialArr = br.ReadBytes(remaining);
            if (partialArr.Length < remaining)
                return null;
            partialArr.CopyTo(outData, data.Length / 2);
            return outData;
        }
    }
}
