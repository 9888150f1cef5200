/*
 * Builds a generic host with the default configuration sources and registers the ABP application,
 * MqttService and AbpMqttServerHostedService. Main then runs that host until it shuts down.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Volo.Abp;

namespace Zalvotia.Abp.MqttServer
{
    public class Program
    {
        public static void Main(string[] args)
        {
            CreateHostBuilder(args).Build().Run();
        }

        /// <summary>
        /// This is public and separate from Main, and the integration test builds the host through
        /// it with its own port argument.
        /// </summary>
        public static IHostBuilder CreateHostBuilder(string[] args)
        {
            return Host.CreateDefaultBuilder(args)
                .ConfigureServices(services =>
                {
                    services.AddSingleton<IAbpApplicationWithExternalServiceProvider,
                        AbpApplicationWithExternalServiceProvider>();
                    services.AddSingleton<MqttService>();
                    services.AddHostedService<AbpMqttServerHostedService>();
                });
        }
    }
}
