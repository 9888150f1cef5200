/*
 * Outgoing message contract; GetData returns the complete bytes to send.
 */
namespace Zalvotia.Abp.MqttServer.Message
{
    public interface ISendMqttMessage
    {
        byte[] GetData();
    }
}
