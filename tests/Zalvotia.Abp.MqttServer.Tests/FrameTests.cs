/*
 * Unit tests that pin the byte layout of device frames. They decode itemized frames through a
 * recording subclass, reject malformed frames with InvalidDataException, read raw fields by
 * offset, and encode a command and an empty reply to exact byte sequences. The device id comes
 * from the topic text after "ics/".
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;
using Zalvotia.Abp.MqttServer.Message;
using Zalvotia.Abp.MqttServer.V2;

namespace Zalvotia.Abp.MqttServer.Tests
{
    public class FrameTests
    {
        private class RecordingMessage : AbstractIcsMqttMessage
        {
            public readonly Dictionary<byte, object> Items = new Dictionary<byte, object>();

            protected override void BuildItem(byte key, IBufferReader reader)
            {
                // Key 1 is read as a scaled 16-bit number and every other key as a 6-byte string.
                // These are the two item kinds the decode test uses.
                Items[key] = key == 1 ? reader.ReadDouble16(10) : reader.ReadString(6);
            }
        }

        private class RawMessage : AbstractMqttMessage
        {
        }

        private class CommandMessage : AbstactSendMqttMessageMessage
        {
            protected override byte DataType => 0x21;

            protected override uint SendIndex => 0x01020304;

            protected override byte[] GetBodyData()
            {
                return new byte[] {1, 2, 3};
            }
        }

        [Fact]
        public void SetData_Decodes_Imei_Mark_And_Items()
        {
            var message = new RecordingMessage();
            // Layout: mark 0x5A, body length 0x000C (12), then the items, then two checksum bytes.
            // Item 1 has length 2 and value 0x04D2, which is 1234 and yields 123.4 with the scale
            // of 10. Item 2 holds six bytes, and the string has its trailing zeros dropped.
            message.SetData("ics/861234567890123", new byte[]
            {
                0x5A, 0x00, 0x0C,
                0x01, 0x02, 0x04, 0xD2,
                0x02, 0x06, (byte) 'V', (byte) '2', (byte) '.', (byte) '1', 0x00, 0x00,
                0xC5, 0xDD
            });

            Assert.Equal("861234567890123", message.Imei);
            Assert.Equal(0x5A, message.Mark);
            Assert.Equal(123.4, (double) message.Items[1], 6);
            Assert.Equal("V2.1", message.Items[2]);
        }

        [Fact]
        public void SetData_Rejects_Bad_Frames()
        {
            // The first frame is shorter than a header, and the second declares 5 body bytes but
            // carries only 2. SetData must throw InvalidDataException for every frame in this
            // list.
            var frames = new[]
            {
                new byte[] {0x5A, 0x00},
                new byte[] {0x5A, 0x00, 0x05, 0x01, 0x02},
                new byte[] {0x5A, 0x00, 0x03, 0x01, 0x05, 0xAA, 0x2F, 0xA4},
                new byte[] {0x5A, 0x00, 0x01, 0x07, 0x82, 0xFE},
                new byte[] {0x5A, 0x00, 0x03, 0x01, 0x05, 0xAA, 0x2F, 0xA3}
            };

            foreach (var frame in frames)
            {
                Assert.Throws<InvalidDataException>(() => new RecordingMessage().SetData("ics/1", frame));
            }
        }

        [Fact]
        public void Raw_Message_Reads_Fields_By_Offset()
        {
            // Offsets: 0 holds a 16-bit value, 2 a 32-bit value and 6 a zero-padded 6-byte string,
            // all big-endian. Offset 12 holds Unix seconds, which are compared as local time.
            var data = new byte[]
            {
                0x12, 0x34,
                0x89, 0xAB, 0xCD, 0xEF,
                (byte) 'I', (byte) 'C', (byte) 'S', 0x00, 0x00, 0x00,
                0x65, 0x53, 0xF1, 0x00
            };
            var message = new RawMessage();
            message.SetData("ics/861234567890123", data);
            var plain = new MqttMessage();
            plain.SetData("ics/861234567890124", data);

            Assert.Equal("861234567890123", message.Imei);
            Assert.Equal(0x1234, message.GetUInt16(0));
            Assert.Equal(0x89ABCDEFUL, message.GetUInt32(2));
            Assert.Equal("ICS", message.GetString(6, 6));
            Assert.Equal(DateTimeOffset.FromUnixTimeSeconds(0x6553F100).LocalDateTime, message.GetDateTime(12));
            Assert.Equal("861234567890124", plain.Imei);
        }

        [Fact]
        public void Command_GetData_Encodes_Frame_With_Crc()
        {
            // Expected layout: 0xEE, SendIndex as four big-endian bytes, DataType 0x21, body
            // length 0x0003, the body, then two CRC bytes.
            Assert.Equal(new byte[] {0xEE, 0x01, 0x02, 0x03, 0x04, 0x21, 0x00, 0x03, 0x01, 0x02, 0x03, 0xEB, 0x3E},
                new CommandMessage().GetData());
        }

        [Fact]
        public void Empty_Reply_GetData_Encodes_Eight_Bytes()
        {
            // The reply carries the mark it was built with as its first byte.
            Assert.Equal(new byte[] {0x5A, 0x00, 0x03, 0x82, 0x01, 0x00, 0x00, 0x00},
                new EmptySendMessage(0x5A).GetData());
        }
    }
}
