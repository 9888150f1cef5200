/*
 * Parses an inbound ICS frame into typed items. It takes the device id from the last topic
 * segment, then checks the declared body length and compares the body's CRC16 with the two bytes
 * that follow it. It then walks the body as key/length/value items and hands each one to BuildItem
 * through its own IcsBufferReader.
 */
using System.IO;
using System.Linq;
using Zalvotia.Utils;

namespace Zalvotia.Abp.MqttServer.Message
{
    /// <summary>
    ///     Mark:1 Length:2 [Key:1 Length:1 Body]...
    /// </summary>
    public abstract class AbstractIcsMqttMessage : AbstractMqttMessage
    {
        public byte Mark { get; set; }

        public override void SetData(string topic, byte[] data)
        {
            Imei = topic.Split('/').Last();
            if (data == null || data.Length < 3)
            {
                throw new InvalidDataException("Frame is too short.");
            }

            Mark = data[0];
            // The body length is big-endian: bytes 0x00 0x04 give 4, so the frame needs at least 3
            // + 4 + 2 = 9 bytes, and any bytes past the CRC are ignored.
            var len = (data[1] << 8) | data[2];
            if (data.Length < 3 + len + 2)
            {
                throw new InvalidDataException("Frame length does not match the declared body length.");
            }

            var buffer = data.Copy(3, len);
            var crc = buffer.CRC16();
            if (crc[0] != data[3 + len]
                || crc[1] != data[3 + len + 1])
            {
                throw new InvalidDataException("Frame checksum does not match.");
            }

            int offset = 3;
            while (offset < len + 3)
            {
                // Given the loop bound, this throws when a single stray byte is left, for example
                // at offset 6 in a 4-byte body that ends at 7.
                if (offset + 2 > len + 3)
                {
                    throw new InvalidDataException("Item header exceeds the frame body.");
                }

                var key = data[offset];
                var itemLen = data[offset + 1];
                offset += 2;
                if (offset + itemLen > len + 3)
                {
                    throw new InvalidDataException("Item length exceeds the frame body.");
                }

                var reader = new IcsBufferReader(data.Copy(offset, itemLen));
                BuildItem(key, reader);
                offset += itemLen;
            }
        }

        protected abstract void BuildItem(byte key, IBufferReader reader);
    }
}
