/*
 * Inbound message contract: SetData fills Imei and Data from a topic and payload.
 */
namespace Zalvotia.Abp.MqttServer.Message
{
    public interface IMqttMessage
    {
        string Imei { get; set; }

        byte[] Data { set; get; }


        void SetData(string topic, byte[] data);
    }
}
