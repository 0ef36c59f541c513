// Working replacement of Prism 4's module loading (Microsoft.Practices.Prism.Modularity):
// a catalog of module types by name, created through the ServiceLocator when loaded by name.
using System;
using System.Collections.Generic;
using Microsoft.Practices.ServiceLocation;

namespace Microsoft.Practices.Prism.Modularity
{
    public interface IModule
    {
        void Initialize();
    }

    public class ModuleInfo
    {
        public ModuleInfo(string moduleName, Type moduleType)
        {
            ModuleName = moduleName;
            ModuleType = moduleType;
        }

        public string ModuleName { get; private set; }
        public Type ModuleType { get; private set; }
        public bool Initialized { get; set; }
    }

    public class LoadModuleCompletedEventArgs : EventArgs
    {
        public LoadModuleCompletedEventArgs(ModuleInfo moduleInfo, Exception error)
        {
            ModuleInfo = moduleInfo;
            Error = error;
        }

        public ModuleInfo ModuleInfo { get; private set; }
        public Exception Error { get; private set; }
    }

    public class ModuleCatalog
    {
        private readonly Dictionary<string, ModuleInfo> modules = new Dictionary<string, ModuleInfo>();

        public ModuleCatalog AddModule(string moduleName, Type moduleType)
        {
            modules[moduleName] = new ModuleInfo(moduleName, moduleType);
            return this;
        }

        public ModuleInfo Find(string moduleName)
        {
            modules.TryGetValue(moduleName, out ModuleInfo info);
            return info;
        }
    }

    public interface IModuleManager
    {
        void LoadModule(string moduleName);
        event EventHandler<LoadModuleCompletedEventArgs> LoadModuleCompleted;
    }

    /// <summary>Loads a catalogued module once: creates it through the ServiceLocator and calls Initialize.
    /// Every load by name raises LoadModuleCompleted, with Error set when the module is unknown or fails.</summary>
    public class ModuleManager : IModuleManager
    {
        private readonly ModuleCatalog catalog;

        public ModuleManager(ModuleCatalog catalog)
        {
            this.catalog = catalog;
        }

        public event EventHandler<LoadModuleCompletedEventArgs> LoadModuleCompleted;

        public void LoadModule(string moduleName)
        {
            ModuleInfo info = catalog.Find(moduleName) ?? new ModuleInfo(moduleName, null);
            Exception error = null;
            try
            {
                if (info.ModuleType == null)
                    throw new InvalidOperationException("Module " + moduleName + " is not in the catalog.");
                if (!info.Initialized)
                {
                    var module = (IModule)ServiceLocator.Current.GetInstance(info.ModuleType);
                    module.Initialize();
                    info.Initialized = true;
                }
            }
            catch (Exception exc)
            {
                error = exc;
            }
            LoadModuleCompleted?.Invoke(this, new LoadModuleCompletedEventArgs(info, error));
        }
    }
}
