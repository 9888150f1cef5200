/*
 * Base for outgoing frames: GetData wraps a subclass body as an 0xEE marker, SendIndex, DataType,
 * a 16-bit body length, the body, and a CRC16 appended by the stream helper.
 */
using System;
using System.IO;
using Zalvotia.Abp.MqttServer.Message;
using Zalvotia.Utils;

namespace Zalvotia.Abp.MqttServer.V2
{
    public abstract class AbstactSendMqttMessageMessage : ISendMqttMessage
    {
        
        protected abstract byte DataType { get; }

        protected abstract byte[] GetBodyData();

        protected virtual uint SendIndex { get; } 

        public AbstactSendMqttMessageMessage()
        {
            // Defaults to the current Unix time in seconds, cast to uint, so frames built within
            // the same second share an index.
            SendIndex = (uint) DateTimeOffset.Now.ToUnixTimeSeconds(); 
        }

        public byte[] GetData()
        {
            var data = GetBodyData();
            using var ms = new MemoryStream();
            ms.Write((byte) 0xee);
            ms.Write(SendIndex);
            ms.Write(DataType);
            ms.WriteUInt16(data.Length);
            ms.Write(data);
            ms.WriteCRC16();
            return ms.ToArray();
        }
    }
}
