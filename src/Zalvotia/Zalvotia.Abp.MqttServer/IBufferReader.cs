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

        double ReadDouble16(double d);

        double ReadDouble32(double d);

        DateTime ReadDateTime();
        
        float ReadFloat();
    }
}
