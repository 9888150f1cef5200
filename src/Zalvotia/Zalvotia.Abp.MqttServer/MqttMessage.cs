/*
 * Minimal IMqttMessage that stores the payload unchanged and takes Imei from the text after the
 * topic's last '/'.
 */
namespace Zalvotia.Abp.MqttServer.Message
{
    public class MqttMessage : IMqttMessage
    {
        public string Imei { get; set; }

        public byte[] Data { get; set; }

        public MqttMessage()
        {
        }

        public void SetData(string topic, byte[] payload)
        {
            Imei = topic.Substring(topic.LastIndexOf('/') + 1);
            Data = payload;
        }
    }
}
