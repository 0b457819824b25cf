/*
 * Encrypts text with the XTEA cipher under one key built into the class. Encrypt turns the text
 * into UTF-8 bytes, zero-pads them to whole 8-byte blocks, runs each block through 32 cycles in
 * place and returns the buffer as Base64. ToKey builds the key words once, when the class is first
 * used.
 */
using System;
using System.Text;

namespace elsaRa.Mobile.Common.Support
{
    /// <summary>
    /// XTEA block cipher (64-bit blocks, 128-bit key, 32 cycles) over text.
    /// </summary>
    public static class CryptoXTEA
    {
        /// <summary>
        /// The XTEA round constant. sum grows by it once per cycle, and uint addition wraps around.
        /// </summary>
        private const uint Delta = 0x9E3779B9;
        private const int Cycles = 32;

        /// <summary>
        /// ToKey reads four 32-bit words from the first 16 bytes, so a key text shorter than 16
        /// bytes would throw when the class is first used.
        /// </summary>
        private static readonly uint[] DefaultKey = ToKey(Encoding.ASCII.GetBytes("CryptoXTEA.Key.1"));

        /// <summary>
        /// Encrypts the text's UTF-8 bytes, zero-padded to whole blocks, block by block, and gives
        /// the result as Base64.
        /// </summary>
        public static string Encrypt(string data)
        {
            var bytes = Encoding.UTF8.GetBytes(data);
            // Rounds up to a multiple of 8. For example, 13 bytes give (13 + 7) / 8 * 8 = 16,
            // which is two blocks with 3 zero bytes at the end, while 16 bytes stay 16.
            var buffer = new byte[(bytes.Length + 7) / 8 * 8];
            Array.Copy(bytes, buffer, bytes.Length);

            for (int i = 0; i < buffer.Length; i += 8)
            {
                // BitConverter reads each half in the platform's byte order, so the same text
                // gives the same output only on machines with the same endianness.
                uint v0 = BitConverter.ToUInt32(buffer, i);
                uint v1 = BitConverter.ToUInt32(buffer, i + 4);
                uint sum = 0;

                for (int cycle = 0; cycle < Cycles; cycle++)
                {
                    // For v0 the low two bits of sum pick the key word; for v1, after the add,
                    // bits 11 and 12 pick it.
                    v0 += (((v1 << 4) ^ (v1 >> 5)) + v1) ^ (sum + DefaultKey[sum & 3]);
                    sum += Delta;
                    v1 += (((v0 << 4) ^ (v0 >> 5)) + v0) ^ (sum + DefaultKey[(sum >> 11) & 3]);
                }

                Array.Copy(BitConverter.GetBytes(v0), 0, buffer, i, 4);
                Array.Copy(BitConverter.GetBytes(v1), 0, buffer, i + 4, 4);
            }

            return Convert.ToBase64String(buffer);
        }

        private static uint[] ToKey(byte[] key)
        {
            return new[]
            {
                BitConverter.ToUInt32(key, 0), BitConverter.ToUInt32(key, 4),
                BitConverter.ToUInt32(key, 8), BitConverter.ToUInt32(key, 12)
            };
        }
    }
}
