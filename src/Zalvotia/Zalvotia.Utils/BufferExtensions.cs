/*
 * Byte-buffer helpers for building frames: copying a slice of an array, writing big-endian
 * integers to a stream, and appending a CRC-16 over everything a MemoryStream already holds.
 */
using System;
using System.IO;

namespace Zalvotia.Utils
{
    public static class BufferExtensions
    {
        /// <summary>
        /// Array.Copy throws when offset plus len runs past the end of data.
        /// </summary>
        public static byte[] Copy(this byte[] data, int offset, int len)
        {
            var result = new byte[len];
            Array.Copy(data, offset, result, 0, len);
            return result;
        }

        /// <summary>
        ///     CRC-16/MODBUS, high byte first.
        /// </summary>
        public static byte[] CRC16(this byte[] data)
        {
            ushort crc = 0xFFFF;
            foreach (var b in data)
            {
                crc ^= b;
                for (var i = 0; i < 8; i++)
                {
                    // The reflected polynomial 0xA001 is used: shift right, then XOR when the bit
                    // shifted out was 1.
                    crc = (crc & 1) != 0 ? (ushort) ((crc >> 1) ^ 0xA001) : (ushort) (crc >> 1);
                }
            }

            return new[] {(byte) (crc >> 8), (byte) crc};
        }

        public static void Write(this Stream stream, byte value)
        {
            stream.WriteByte(value);
        }

        /// <summary>
        /// Writes big-endian, so 0x01020304 becomes the bytes 01 02 03 04.
        /// </summary>
        public static void Write(this Stream stream, uint value)
        {
            stream.WriteByte((byte) (value >> 24));
            stream.WriteByte((byte) (value >> 16));
            stream.WriteByte((byte) (value >> 8));
            stream.WriteByte((byte) value);
        }

        /// <summary>
        /// Only the low 16 bits of value are written, high byte first, so 0x10003 writes 00 03.
        /// </summary>
        public static void WriteUInt16(this Stream stream, int value)
        {
            stream.WriteByte((byte) (value >> 8));
            stream.WriteByte((byte) value);
        }

        public static void WriteCRC16(this MemoryStream ms)
        {
            // ToArray returns every byte written so far whatever the Position, so the checksum
            // covers the whole frame and must be written last.
            ms.Write(ms.ToArray().CRC16());
        }
    }
}
