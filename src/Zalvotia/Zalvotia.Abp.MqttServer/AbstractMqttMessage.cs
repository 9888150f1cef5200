/*
 * Base inbound message that keeps the raw payload in Data and decodes fields at absolute offsets,
 * with every multi-byte value big-endian. There is no cursor, so callers pass each field's
 * position themselves.
 */
using System;
using System.Text;

namespace Zalvotia.Abp.MqttServer.Message
{
    public abstract class AbstractMqttMessage : IMqttMessage
    {
        public virtual string Imei { get; set; }

        public virtual byte[] Data { get; set; }

        public virtual void SetData(string topic, byte[] data)
        {
            // If the topic has no '/', LastIndexOf returns -1 and the whole topic becomes the
            // Imei.
            Imei = topic.Substring(topic.LastIndexOf('/') + 1);
            Data = data;
        }

        public virtual byte GetByte(int offset)
        {
            return Data[offset];
        }

        public virtual ushort GetUInt16(int offset)
        {
            // The byte at offset is the high byte: 0x12 0x34 gives 0x1234 = 4660, and GetDouble16
            // with divisor 10 turns that into 466.0.
            int value = Data[offset + 1];
            value = value | Data[offset] << 8;
            return (ushort) (value & 0x00FFFF);
        }

        public virtual ulong GetUInt32(int offset)
        {
            var value = (ulong) Data[offset] << (8 * 3) | (ulong) Data[offset + 1] << (8 * 2) |
                        (ulong) Data[offset + 2] << 8 | Data[offset + 3];
            return value;
        }

        public virtual long GetLong32(int offset)
        {
            // Reads the same four bytes as GetUInt32 but widens them to long, so the result is
            // never negative.
            var value = (long) Data[offset] << (8 * 3) | (long) Data[offset + 1] << (8 * 2) |
                        (long) Data[offset + 2] << 8 | Data[offset + 3];
            return value;
        }

        public virtual string GetString(int offset, int len)
        {
            var realLen = 0;
            for (var i = 0; i < len; i++)
            {
                // Stops at the first zero byte within len, so trailing zero padding is dropped
                // from the string.
                if (Data[offset + i] == 0)
                    break;
                realLen += 1;
            }

            return Encoding.ASCII.GetString(Data, offset, realLen);
        }

        public virtual double GetDouble16(int offset, double divisor)
        {
            return GetUInt16(offset) / divisor;
        }

        public virtual double GetDouble32(int offset, double divisor)
        {
            return GetUInt32(offset) / divisor;
        }

        public virtual DateTime GetDateTime(int offset)
        {
            var sec = Convert.ToInt64(GetUInt32(offset));
            return DateTimeOffset.FromUnixTimeSeconds(sec).LocalDateTime;
        }
    }
}
