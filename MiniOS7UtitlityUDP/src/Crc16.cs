/*
 * Computes a 16-bit CRC over a byte array from a 256-entry table that the constructor fills with
 * polynomial 0x1021, most significant bit first; ComputeChecksum folds in one byte per lookup, and
 * ComputeChecksumBytes returns the result as two bytes.
 */
using System;
using System.Text;

namespace MiniOS7_Utitlity_UDP
{
    // CRC Table generating class
    public class Crc16
    {
        // Define polynomials
        const ushort polynomial = 0xA001;
        // Polynomial table
        ushort[] table = new ushort[256];

        // Constructor
        public Crc16()
        {
            // CRC Table generate
            for (ushort i = 0; i < 256; i++)
            {
                int value = 0;
                int temp;
                // The index is placed in the high byte so that each of the eight steps tests the
                // next bit from the top.
                temp = i << 8;
                for (byte j = 0; j < 8; j++)
                {
                    if (((value ^ temp) & 0x8000) != 0)
                    {
                        value = (value << 1) ^ 0x1021;
                    }
                    else
                    {
                        value <<= 1;
                    }
                    temp <<= 1;
                }
                // CRC table save
                table[i] = (ushort)value;
            }
        }

        // Summation function
        public ushort ComputeChecksum(byte[] bytes)
        {
            // Length count
            int length = bytes.Length;
            ushort crc;
            // The CRC starts at zero and gets no final XOR, so an empty array yields 0.
            crc = 0;
            for (int i = 0; i < length; i++)
            {
                // Convert CRC
                crc = (ushort)((table[(crc >> 8) ^ bytes[i]]) ^ (crc << 8));
            }
            // Return
            return crc;
        }

        // Generate byte function
        public byte[] ComputeChecksumBytes(byte[] bytes)
        {
            // CRC summation
            ushort crc = ComputeChecksum(bytes);
            // Byte type summation
            return BitConverter.GetBytes(crc);
        }
    }
}
