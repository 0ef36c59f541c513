// Working replacement of CommonServiceLocator 1.x (Microsoft.Practices.ServiceLocation).
using System;

namespace Microsoft.Practices.ServiceLocation
{
    public interface IServiceLocator
    {
        object GetInstance(Type serviceType);
        TService GetInstance<TService>();
    }

    public delegate IServiceLocator ServiceLocatorProvider();

    public static class ServiceLocator
    {
        private static ServiceLocatorProvider provider;

        public static IServiceLocator Current
        {
            get { return provider(); }
        }

        public static void SetLocatorProvider(ServiceLocatorProvider newProvider)
        {
            provider = newProvider;
        }
    }
}
