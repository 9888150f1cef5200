/*
 * Sequential reader over a byte buffer, where each call consumes bytes from a cursor, unlike the
 * offset-based getters of AbstractMqttMessage.
 */
using System;

namespace Zalvotia.Abp.MqttServer.Message
{
    public interface IBufferReader
    {
        byte ReadByte();

        byte[] ReadBytes(int len);

        ushort ReadUInt16();

        uint ReadUInt32();

        long ReadLong32();

        string ReadString(int len);

        double ReadDouble16(double divisor);

        double ReadDouble32(double divisor);

        DateTime ReadDateTime();
        
        float ReadFloat();
    }
}
