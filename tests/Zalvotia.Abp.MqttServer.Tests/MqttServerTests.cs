/*
 * An integration test that starts the real host on a free loopback port. It connects two MQTTnet
 * clients, publishes two device topics from one client and checks that the other client receives
 * both in order. This shows the broker relays messages between clients.
 */
using System.Buffers;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Extensions.Hosting;
using MQTTnet;
using Xunit;

namespace Zalvotia.Abp.MqttServer.Tests
{
    public class MqttServerTests
    {
        [Fact]
        public async Task Host_Relays_Device_Messages_To_Subscribers()
        {
            // Binding port 0 makes the OS choose a free port, and the listener is stopped so the
            // broker can bind that same port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint) listener.LocalEndpoint).Port;
            listener.Stop();

            // The command-line argument overrides the MqttServer:Port configuration key that
            // MqttService reads.
            using var host = Program.CreateHostBuilder(new[] {$"--MqttServer:Port={port}"}).Build();
            await host.StartAsync();

            var factory = new MqttClientFactory();
            using var subscriber = factory.CreateMqttClient();
            using var publisher = factory.CreateMqttClient();
            var received = new ConcurrentQueue<(string Topic, string Payload)>();
            subscriber.ApplicationMessageReceivedAsync += e =>
            {
                received.Enqueue((e.ApplicationMessage.Topic,
                    Encoding.ASCII.GetString(e.ApplicationMessage.Payload.ToArray())));
                return Task.CompletedTask;
            };
            await subscriber.ConnectAsync(new MqttClientOptionsBuilder().WithTcpServer("127.0.0.1", port).Build());
            // The wildcard ics/# matches every device topic published below.
            await subscriber.SubscribeAsync("ics/#");
            await publisher.ConnectAsync(new MqttClientOptionsBuilder().WithTcpServer("127.0.0.1", port).Build());
            await publisher.PublishStringAsync("ics/861234567890123", "first");
            await publisher.PublishStringAsync("ics/861234567890124", "second");

            // This waits up to 100 rounds of 50 ms, about five seconds, and stops early once both
            // messages have arrived.
            for (var i = 0; i < 100 && received.Count < 2; i++)
            {
                await Task.Delay(50);
            }

            Assert.Equal(new[] {("ics/861234567890123", "first"), ("ics/861234567890124", "second")},
                received.ToArray());
            await host.StopAsync();
        }
    }
}
