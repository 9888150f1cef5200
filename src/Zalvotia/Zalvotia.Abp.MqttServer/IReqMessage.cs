/*
 * Outgoing message that also exposes a 16-bit Key besides its serialized bytes.
 */
using Zalvotia.Abp.MqttServer.Message;

namespace Zalvotia.Abp.MqttServer.V2
{
    public interface IReqMessage : ISendMqttMessage
    {
        ushort Key { get; }

    }
}
