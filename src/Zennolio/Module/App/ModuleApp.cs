/*
 * A Prism module that, when ValidationRole accepts it during Initialize, queues registration of
 * the UCApp view into the "Zennolio.Module.App" region on the WPF dispatcher.
 */
using System.Windows;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Zennolio.Common.BaseClasses;
using Zennolio.Module.App.Views;

namespace Zennolio.Module.App
{
    public class ModuleApp : ModuleBase, IModule
    {
        public delegate void DeleFunc();

        private IRegionManager regionManager;

        public ModuleApp(IRegionManager regionManager)
        {
            this.regionManager = regionManager;
        }

        public void Initialize()
        {
            if (ValidationRole("Zennolio.Module.App"))
            {
                // BeginInvoke queues the registration on the UI dispatcher, so it runs there after
                // Initialize has returned.
                Application.Current.Dispatcher.BeginInvoke(new DeleFunc(RegisterView), null);
            }
        }

        public void RegisterView()
        {
            regionManager.RegisterViewWithRegion("Zennolio.Module.App", typeof(UCApp));
        }
    }
}
