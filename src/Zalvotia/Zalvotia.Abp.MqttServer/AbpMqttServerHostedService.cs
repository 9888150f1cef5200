/*
 * Ties the ABP application's lifetime to the generic host: on start it initializes the application
 * with the host's service provider and then awaits MqttService.RunAsync, and on stop it shuts the
 * application down.
 */
#region

using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Hosting;
using Volo.Abp;

#endregion

namespace Zalvotia.Abp.MqttServer
{
    public class AbpMqttServerHostedService : IHostedService
    {
        private readonly IAbpApplicationWithExternalServiceProvider _application;

        private readonly IServiceProvider _serviceProvider;

        private readonly MqttService _service;

        public AbpMqttServerHostedService(IAbpApplicationWithExternalServiceProvider application,
            IServiceProvider serviceProvider, MqttService service)
        {
            _application = application;
            _serviceProvider = serviceProvider;
            _service = service;
        }

        public async Task StartAsync(CancellationToken cancellationToken)
        {
            // Initialization has to come first so that ABP's modules are set up before the MQTT
            // service starts running.
            _application.Initialize(_serviceProvider);
            await _service.RunAsync();
        }

        public Task StopAsync(CancellationToken cancellationToken)
        {
            _application.Shutdown();
            return Task.CompletedTask;
        }
    }
}
