using System;
using Microsoft.Practices.ServiceLocation;

namespace Zennolio.Tests
{
    /// <summary>A service locator for tests: creates each type with its parameterless constructor.</summary>
    public class ActivatorLocator : IServiceLocator
    {
        public object GetInstance(Type serviceType) { return Activator.CreateInstance(serviceType); }
        public TService GetInstance<TService>() { return (TService)GetInstance(typeof(TService)); }
    }
}
