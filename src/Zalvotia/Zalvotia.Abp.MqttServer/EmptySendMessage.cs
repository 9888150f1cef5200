/*
 * Builds a fixed reply frame: the given mark, length bytes 0x00 0x03, the three body bytes 130, 1,
 * 0, then two zero bytes. Only the mark varies between instances.
 */
#region

using System.IO;

#endregion

namespace Zalvotia.Abp.MqttServer.Message
{
    public class EmptySendMessage : ISendMqttMessage
    {
        private readonly byte _mark;


        public EmptySendMessage(byte mark)
        {
            _mark = mark;
        }

        public byte[] GetData()
        {
            using var ms = new MemoryStream();
            ms.WriteByte(_mark);
            ms.WriteByte(0x00);
            ms.WriteByte(3);
            ms.WriteByte(130);
            ms.WriteByte(01);
            ms.WriteByte(00);
            ms.WriteByte(00);
            ms.WriteByte(00);
            return ms.ToArray();
        }
    }
}
