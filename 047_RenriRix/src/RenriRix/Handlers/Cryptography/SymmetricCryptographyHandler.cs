/*
 * Encrypts and decrypts bytes or strings with AES in CBC mode and no library padding, so it sizes
 * blocks itself. Encryption zero-pads data to whole 16-byte blocks plus one extra block and writes
 * a stopper byte right after the real data. It then adds 16 random bytes at each end, and after
 * encryption it trims trailing zero bytes from the ciphertext. Decryption pads back to whole
 * blocks, decrypts, strips both random blocks and cuts at the stopper. Strings travel as UTF-16
 * bytes, and as Base64 in the string overloads.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;


namespace RenriRix.Handlers.Cryptography
{
    internal class SymmetricCryptographyHandler
    {
        #region Literals

        private readonly static byte EmptyByte = 0;
        private readonly static byte StopperByte = 1;
        /// <summary>
        /// AES block length in bytes; every size computation below rounds to multiples of it.
        /// </summary>
        private const int BlockSize = 16;

        #endregion
        #region Privates

        private enum TYPE { ENCRYPTION, DECRYPTION }
        private static RandomNumberGenerator RandomGenerator_m;

        /// <summary>
        /// Created on first use and then shared by all instances.
        /// </summary>
        private static RandomNumberGenerator RandomGenerator
        {
            get
            {
                if (RandomGenerator_m == null)
                    RandomGenerator_m = RandomNumberGenerator.Create();

                return RandomGenerator_m;
            }
        }

        #endregion
        #region Properties

        protected Aes AES { get; set; }
        /// <summary>
        /// Each access builds a fresh transform, so every Encrypt or Decrypt call starts CBC
        /// chaining from the current IV and picks up changes made by GenerateIVandKey.
        /// </summary>
        protected ICryptoTransform Encrypter { get { return AES.CreateEncryptor(); } }
        protected ICryptoTransform Decrypter { get { return AES.CreateDecryptor(); } }

        #endregion
        #region Constructors

        /// <summary>
        /// Padding is None because Transform always hands the cipher whole 16-byte blocks.
        /// </summary>
        public SymmetricCryptographyHandler(byte[] iv, byte[] key)
        {
            AES = Aes.Create();
            AES.IV = iv;
            AES.Key = key;
            AES.Mode = CipherMode.CBC;
            AES.Padding = PaddingMode.None;
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// Replaces the IV and key given to the constructor; data encrypted earlier then needs the
        /// old values to be decrypted.
        /// </summary>
        public void GenerateIVandKey()
        {
            AES.GenerateIV();
            AES.GenerateKey();

            return;
        }


        public string Encrypt(string str)
        {
            return Convert.ToBase64String(Transform(Encrypter, Encoding.Unicode.GetBytes(str), TYPE.ENCRYPTION));
        }

        public byte[] Encrypt(byte[] bytes)
        {
            return Transform(Encrypter, bytes, TYPE.ENCRYPTION);
        }

        public string Decrypt(string str)
        {
            return Encoding.Unicode.GetString(Transform(Decrypter, Convert.FromBase64String(str), TYPE.DECRYPTION));
        }

        public byte[] Decrypt(byte[] bytes)
        {
            return Transform(Decrypter, bytes, TYPE.DECRYPTION);
        }

        #endregion
        #region Privates Methods

        /// <summary>
        /// Runs every block but the last through TransformBlock and the last through
        /// TransformFinalBlock, then joins the two outputs. After FixBefore the input must hold at
        /// least one block; e.g. 64 bytes give a limit of 3, blocks at 0, 16 and 32, and the final
        /// block at 48.
        /// </summary>
        private static byte[] Transform(ICryptoTransform transform, byte[] bytesIn, TYPE type)
        {
            bytesIn = FixBefore(bytesIn, type);
            BytesToCodeSnipetSring(bytesIn);


            int inCount = bytesIn.Length;
            int limit = inCount / BlockSize - 1;
            byte[] bytesOut = new byte[inCount - BlockSize];

            for (int i = 0; i < limit; ++i)
            {
                int pos = i * BlockSize;
                transform.TransformBlock(bytesIn, pos, BlockSize, bytesOut, pos);
            }

            int lastPos = limit * BlockSize;
            byte[] lastBytes = transform.TransformFinalBlock(bytesIn, lastPos, BlockSize);

            int outCount = bytesOut.Length;
            byte[] bytesF = new byte[outCount + lastBytes.Length];
            bytesOut.CopyTo(bytesF, 0);
            lastBytes.CopyTo(bytesF, outCount);
            BytesToCodeSnipetSring(bytesF);

            return FixAfter(bytesF, type);
        }


        /// <summary>
        /// Zero-pads the UTF-16 bytes to whole blocks; e.g. "abc" takes 6 bytes and lands in a
        /// 16-byte array.
        /// </summary>
        public static byte[] GetBytes(string str)
        {
            int strLength = str.Length;
            byte[] bytes = new byte[(int)Math.Ceiling(strLength * 2 / 16.0) * BlockSize];
            Encoding.Unicode.GetBytes(str, 0, strLength, bytes, 0);

            return bytes;
        }

        /// <summary>
        /// Walks back two bytes at a time past zero pairs to drop the padding; for "abc" in 16
        /// bytes it stops at index 5 and keeps 6 bytes. An empty array gives an empty string.
        /// </summary>
        public static string GetString(byte[] bytes)
        {
            int index = bytes.Length - 1;
            while (index > 0 && (bytes[index] == 0 && bytes[index - 1] == 0))
                index -= 2;

            ++index;
            if (index == 0)
                return string.Empty;

            return Encoding.Unicode.GetString(bytes.Take(index).ToArray());
        }


        private static byte[] FixBefore(byte[] bytes, TYPE type)
        {
            switch (type)
            {
                // E.g. 10 bytes grow to 32 (one data block plus the extra block), the stopper goes
                // at index 10, and the salt brings the total to 64. The extra block keeps that
                // index in range even when the data already fills whole blocks.
                case TYPE.ENCRYPTION:
                    int realyLength = bytes.Length;
                    bytes = FixSizeBefore(bytes, type);
                    bytes[realyLength] = StopperByte;
                    bytes = AddSalt(bytes);

                    return bytes;

                // Brings a length shortened by the trailing-zero trimming after encryption back to
                // a multiple of 16.
                case TYPE.DECRYPTION:
                    return FixSizeBefore(bytes, type);

                default:
                    throw new NotImplementedException("Not implemented type (" + type.ToString() + ".");
            }
        }

        private static byte[] FixSizeBefore(byte[] bytes, TYPE type)
        {
            int length = (int)Math.Ceiling(bytes.Length / 16.0) * BlockSize;

            if (type == TYPE.ENCRYPTION)
                length += BlockSize;
            byte[] realBytes = new byte[length];
            bytes.CopyTo(realBytes, 0);

            return realBytes;
        }


        private static byte[] FixAfter(byte[] bytes, TYPE type)
        {
            switch (type)
            {
                case TYPE.ENCRYPTION:
                    return FixSizeAfter(bytes, type);

                // After the salt is removed, the last non-zero byte should be the stopper. Take
                // then stops just before it, so zero bytes at the end of the plaintext survive. If
                // the last non-zero byte is something else it is kept, and an all-zero buffer
                // gives an empty result.
                case TYPE.DECRYPTION:
                    bytes = RemoveSalt(bytes);
                    var index = LastIndexOfNotEmpty(bytes);
                    if (index < 0 || bytes[index] != StopperByte)
                        ++index;

                    return bytes.Take(index).ToArray();

                default:
                    throw new NotImplementedException("Not implemented type (" + type.ToString() + ".");
            }
        }

        /// <summary>
        /// Drops trailing zero bytes and returns the same array when there are none; in decryption
        /// mode the scan starts one block before the end.
        /// </summary>
        private static byte[] FixSizeAfter(byte[] bytes, TYPE type)
        {
            int realyLength = bytes.Length;
            int realIndex = realyLength - 1;
            if (type == TYPE.DECRYPTION)
                realIndex -= BlockSize;

            while (realIndex >= 0 && bytes[realIndex] == EmptyByte)
                realIndex -= 1;
            realIndex++;

            if (realIndex == realyLength)
                return bytes;

            return bytes.Take(realIndex).ToArray();
        }


        private static byte[] AddSalt(byte[] bytes)
        {
            int length = bytes.Length;
            var fullBytes = new byte[length + BlockSize * 2];

            GetRandomBytes(BlockSize).CopyTo(fullBytes, 0);
            bytes.CopyTo(fullBytes, BlockSize);
            GetRandomBytes(BlockSize).CopyTo(fullBytes, length + BlockSize);

            return fullBytes;
        }

        /// <summary>
        /// Throws for fewer than 32 bytes; otherwise keeps only what lies between the first and
        /// last 16 bytes.
        /// </summary>
        private static byte[] RemoveSalt(byte[] bytes)
        {
            if (bytes.Length < BlockSize * 2)
                throw new ArgumentException("Given bytes don't contain salt");

            int length = bytes.Length - BlockSize * 2;

            return bytes.Skip(BlockSize).Take(length).ToArray();
        }


        private static int LastIndexOfNotEmpty(byte[] bytes)
        {
            return LastIndexOfNotEmpty(bytes, bytes.Length - 1);
        }

        private static int LastIndexOfNotEmpty(byte[] bytes, int index)
        {
            while (index >= 0 && bytes[index] == EmptyByte)
                index -= 1;

            return index;
        }

        #endregion
        #region Public static Methods

        public static byte[] GetRandomBytes(int length)
        {
            byte[] bytes = new byte[length];
            RandomGenerator.GetBytes(bytes);

            return bytes;
        }

        /// <summary>
        /// Redraws the whole buffer until no UTF-16 code unit is a control character; the length
        /// must be even or ContainsControlBytes throws.
        /// </summary>
        public static byte[] GetRandomBytesWithoutControlBytes(int length)
        {
            byte[] bytes = new byte[length];
            do
                RandomGenerator.GetBytes(bytes);
            while (ContainsControlBytes(bytes));

            return bytes;
        }

        public static bool ContainsControlBytes(byte[] bytes)
        {
            int length = bytes.Length;
            int limited = length / 2 * 2;
            if (length != limited)
                throw new Exception("Is not Unicode!");

            for (int i = limited - 2; i >= 0; i -= 2)
                if (IsUnicodeControlByte(bytes[i], bytes[i + 1]))
                    return true;

            return false;
        }

        /// <summary>
        /// Treats b1 as the low byte and b2 as the high byte of a little-endian UTF-16 code unit.
        /// It tests the ranges 0x00–0x1F and 0x7F–0x9F; e.g. (0x0A, 0x00) is 10 and true, while
        /// (0x41, 0x00) is false.
        /// </summary>
        public static bool IsUnicodeControlByte(byte b1, byte b2)
        {
            int index = b1 + b2 * 0x100;
            if (index <= 0x1F)
                return true;

            if (index >= 0x7F && index <= 0x9F)
                return true;

            return false;
        }


        /// <summary>
        /// Formats the bytes as a brace-enclosed list with each entry padded to five characters. It
        /// expects a non-empty array because it always reads the last element.
        /// </summary>
        public static string BytesToCodeSnipetSring(byte[] bytes)
        {
            var res = "{ ";
            var lastIndex = bytes.Length - 1;
            for (int i = 0; i < lastIndex; ++i)
            {
                var str = bytes[i].ToString() + ", ";
                while (str.Length < 5)
                    str += " ";
                res += str;
            }
            res += bytes[lastIndex].ToString() + " }";

            return res;
        }
        #endregion
    }

}
