// Stand-in for the ABP framework (Volo.Abp), which no package registry here serves.
// It holds only the members that this project calls: the application that the host
// initializes with its service provider and shuts down when it stops.

using System;

namespace Volo.Abp
{
    public interface IAbpApplication
    {
        void Shutdown();
    }

    public interface IAbpApplicationWithExternalServiceProvider : IAbpApplication
    {
        void Initialize(IServiceProvider serviceProvider);
    }

    public class AbpApplicationWithExternalServiceProvider : IAbpApplicationWithExternalServiceProvider
    {
        private IServiceProvider _serviceProvider;

        /// <summary>
        /// Only stores the provider; ABP initializes modules here.
        /// </summary>
        public void Initialize(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
        }

        public void Shutdown()
        {
            _serviceProvider = null;
        }
    }
}
