/*
 * Builds the Unity container and the Prism services, then opens the app in a fixed order: the
 * service locator first, then the shared event aggregator and region manager, the module catalogue
 * and manager, the local database tables, the shell, and last the three modules that run before
 * login. Shell is resolved from the container, so it must come after the aggregator is registered,
 * because its constructor takes an IEventAggregator. The module manager is kept in a static field
 * of LoadModule. Modules left out of the startup loads wait in the catalogue until login asks for
 * them by name.
 */
using System;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Unity;
using Zennolio.Common.BLL;
using Zennolio.Common.Modules;

namespace Zennolio
{
    /// <summary>
    /// Creates the Unity container, the event aggregator, the region manager and the module
    /// manager, catalogues every module under its name, opens the shell and loads the modules that
    /// run before login. The rest are loaded by name after login (LoadModule.LoginSuccessLoadModules).
    /// </summary>
    public class Bootstrapper
    {
        /// <summary>
        /// Adapts the container to IServiceLocator, so code that goes through ServiceLocator
        /// resolves from the same container that Run fills.
        /// </summary>
        private class UnityServiceLocator : IServiceLocator
        {
            private readonly IUnityContainer container;

            public UnityServiceLocator(IUnityContainer container)
            {
                this.container = container;
            }

            public object GetInstance(Type serviceType)
            {
                return container.Resolve(serviceType);
            }

            public TService GetInstance<TService>()
            {
                return container.Resolve<TService>();
            }
        }

        public void Run()
        {
            IUnityContainer container = new UnityContainer();
            IServiceLocator locator = new UnityServiceLocator(container);
            // The provider hands back the same locator every time, and that locator reads the
            // container only when asked. Types registered after this line can therefore still be
            // resolved through it.
            ServiceLocator.SetLocatorProvider(() => locator);
            // Each is registered as one instance, so every module and the shell share it. A
            // Publish in UCSetting reaches Shell's Subscribe only because both hold this same
            // aggregator.
            container.RegisterInstance<IEventAggregator>(new EventAggregator());
            container.RegisterInstance<IRegionManager>(new RegionManager());

            // Pairs each name with its module type. A name not added here cannot be loaded by name
            // later.
            ModuleCatalog catalog = new ModuleCatalog()
                .AddModule(ModuleNames.Login, typeof(Zennolio.Module.Login.ModuleLogin))
                .AddModule(ModuleNames.AutoUpdate, typeof(Zennolio.Module.AutoUpdate.ModuleAutoUpdate))
                .AddModule(ModuleNames.VersionHistory, typeof(Zennolio.Module.VersionHistory.ModuleVersionHistory))
                .AddModule(ModuleNames.App, typeof(Zennolio.Module.App.ModuleApp))
                .AddModule(ModuleNames.Setting, typeof(Zennolio.Module.Setting.ModuleSetting))
                .AddModule(ModuleNames.Theme, typeof(Zennolio.Module.Theme.ModuleTheme))
                .AddModule(ModuleNames.Logo, typeof(Zennolio.Module.Logo.ModuleLogo))
                .AddModule(ModuleNames.BlackBoard, typeof(Zennolio.Module.Whiteboard.ModuleWhiteboard))
                .AddModule(ModuleNames.CaptureScreen, typeof(Zennolio.Module.CaptureScreen.ModuleCaptureScreen))
                .AddModule(ModuleNames.Oauth, typeof(Zennolio.Module.Oauth.ModuleOauth))
                .AddModule(ModuleNames.PersonalCenter, typeof(Zennolio.Module.PersonalCenter.ModulePersonalCenter))
                .AddModule(ModuleNames.Experiment, typeof(Zennolio.Module.Experiment.ModuleExperiment))
                .AddModule(ModuleNames.NewbieGuide, typeof(Zennolio.Module.NewbieGuide.ModuleNewbieGuide))
                .AddModule(ModuleNames.ToolBox, typeof(Zennolio.Module.ToolBox.ModuleToolBox))
                .AddModule(ModuleNames.WebDisk, typeof(Zennolio.Module.WebDisk.ModuleWebDisk));
            IModuleManager moduleManager = new ModuleManager(catalog);
            container.RegisterInstance(moduleManager);
            // LoginSuccessLoadModules loads through this static field. It must be set before any
            // login can succeed, or the later loads have no manager.
            Zennolio.Common.LoadModule.LoadModule.moduleManager = moduleManager;

            // The tables of the local database, created or brought up to date before any module reads them.
            BLL_HQ_User.Initialization();
            BLL_HQ_ChatRecord.Initialization();
            BLL_Recently_HQ_User.Initialization();
            new BLL_HQ_App().Initialization();

            // Resolving through the container fills the constructor's IEventAggregator with the
            // instance registered above, rather than a new one.
            Shell shell = container.Resolve<Shell>();
            shell.Show();

            // Only these three modules load at startup. Every other module in the catalogue is
            // left for the post-login load.
            moduleManager.LoadModule(ModuleNames.Login);
            moduleManager.LoadModule(ModuleNames.AutoUpdate);
            moduleManager.LoadModule(ModuleNames.VersionHistory);
        }
    }
}
