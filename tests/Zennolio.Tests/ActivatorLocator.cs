using System;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.ServiceLocation;

namespace Zennolio.Tests
{
    /// <summary>A service locator for tests: one event aggregator, every other type made with its parameterless constructor.</summary>
    public class ActivatorLocator : IServiceLocator
    {
        public static readonly EventAggregator Events = new EventAggregator();

        public static void Use()
        {
            ServiceLocator.SetLocatorProvider(() => new ActivatorLocator());
        }

        public object GetInstance(Type serviceType)
        {
            return serviceType == typeof(IEventAggregator) ? Events : Activator.CreateInstance(serviceType);
        }

        public TService GetInstance<TService>() { return (TService)GetInstance(typeof(TService)); }
    }
}
