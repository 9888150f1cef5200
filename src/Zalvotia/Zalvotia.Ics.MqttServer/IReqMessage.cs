/*
 * Inbound request identified by a 16-bit Key, which receives its data through SetBufferReader.
 */
#region

using Zalvotia.Abp.MqttServer.Message;

#endregion

namespace Zalvotia.Ics.MqttServer.V2
{
    public interface IReqMessage
    {
        ushort Key { get; }


        void SetBufferReader(IBufferReader reader);
    }
}
