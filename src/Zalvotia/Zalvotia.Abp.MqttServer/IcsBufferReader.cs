/*
 * Reads big-endian fields in sequence from one byte array, moving a private cursor forward by each
 * field's size. AbstractIcsMqttMessage creates one reader per item, so BuildItem reads only that
 * item's bytes.
 */
#region

using System;
using System.IO;
using System.Text;

#endregion

namespace Zalvotia.Abp.MqttServer.Message
{
    public class IcsBufferReader : IBufferReader
    {
        private byte[] _data;

        /// <summary>
        /// Index of the next unread byte. Nothing checks it against the array length, so reading
        /// past the end throws from the array indexing.
        /// </summary>
        private int _offset;

        public IcsBufferReader(byte[] data)
        {
            _data = data;
            _offset = 0;
        }

        public byte ReadByte()
        {
            return _data[_offset++];
        }


        public byte[] ReadBytes(int len)
        {
            // ToArray copies the len-byte segment that starts at the cursor, so the result does
            // not share the source array.
            using var ms = new MemoryStream(_data, _offset, len);
            _offset += len;
            return ms.ToArray();
        }

        public float ReadFloat()
        {
            var offset = _offset;
            _offset += 4;
            return BitConverter.ToSingle(
                new[] {_data[offset + 3], _data[offset + 2], _data[offset + 1], _data[offset]}, 0);
        }

        public virtual ushort ReadUInt16()
        {
            var offset = _offset;
            _offset += 2;
            // The bytes are reversed because BitConverter reads in machine order; on a
            // little-endian host, 0x01 0x02 gives 0x0102 = 258.
            return BitConverter.ToUInt16(new[] {_data[offset + 1], _data[offset]}, 0);
        }

        public virtual uint ReadUInt32()
        {
            var offset = _offset;
            _offset += 4;
            return BitConverter.ToUInt32(
                new[] {_data[offset + 3], _data[offset + 2], _data[offset + 1], _data[offset]}, 0);
        }

        public virtual long ReadLong32()
        {
            var offset = _offset;
            _offset += 4;
            var value = (long) _data[offset] << (8 * 3) | (long) _data[offset + 1] << (8 * 2) |
                        (long) _data[offset + 2] << 8 | _data[offset + 3];
            return value;
        }

        public virtual string ReadString(int len)
        {
            var offset = _offset;
            // The cursor moves the full len even when a zero byte ends the text early: bytes A, B,
            // 0, 0 with len 4 return "AB" and advance the cursor by 4.
            _offset += len;
            var realLen = 0;
            for (var i = 0; i < len; i++)
            {
                if (_data[offset + i] == 0)
                    break;
                realLen += 1;
            }

            return Encoding.ASCII.GetString(_data, offset, realLen);
        }


        public virtual double ReadDouble16(double divisor)
        {
            return ReadUInt16() / divisor;
        }

        public virtual double ReadDouble32(double divisor)
        {
            return ReadUInt32() / divisor;
        }

        public virtual DateTime ReadDateTime()
        {
            var sec = Convert.ToInt64(ReadUInt32());
            return DateTimeOffset.FromUnixTimeSeconds(sec).LocalDateTime;
        }
    }
}
