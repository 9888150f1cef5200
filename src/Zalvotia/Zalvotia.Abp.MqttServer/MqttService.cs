/*
 * Builds and starts an MQTTnet broker on the default endpoint, with the port taken from
 * configuration. RunAsync creates the server and Dispose releases it.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using MQTTnet.Server;

namespace Zalvotia.Abp.MqttServer
{
    public class MqttService : IDisposable
    {
        private readonly IConfiguration _configuration;

        private MQTTnet.Server.MqttServer _server;

        public MqttService(IConfiguration configuration)
        {
            _configuration = configuration;
        }

        public async Task RunAsync()
        {
            var options = new MqttServerOptionsBuilder()
                .WithDefaultEndpoint()
                .WithDefaultEndpointPort(_configuration.GetValue("MqttServer:Port", 1883))
                .Build();
            _server = new MqttServerFactory().CreateMqttServer(options);
            await _server.StartAsync();
        }

        public void Dispose()
        {
            // The null-conditional covers a Dispose that runs before RunAsync ever created a
            // server.
            _server?.Dispose();
        }
    }
}
