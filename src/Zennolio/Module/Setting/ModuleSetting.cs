/*
 * Puts the top bar into the shell region named Zennolio.Module.Setting, but only when the
 * appSettings switch with that same name is on. The registration is queued on the UI dispatcher
 * instead of being made inside Initialize.
 */
using System.Windows;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Zennolio.Common.BaseClasses;
using Zennolio.Module.Setting.Views;

namespace Zennolio.Module.Setting
{
    /// <summary>
    /// The settings bar: registers UCSetting in the shell's top region when ValidationRole allows.
    /// </summary>
    public class ModuleSetting : ModuleBase, IModule
    {
        public delegate void DeleFunc();

        private IRegionManager regionManager;

        public ModuleSetting(IRegionManager regionManager)
        {
            this.regionManager = regionManager;
        }

        public void Initialize()
        {
            if (ValidationRole("Zennolio.Module.Setting"))
            {
                // BeginInvoke queues RegisterView, so it runs on the UI thread after Initialize
                // has returned.
                Application.Current.Dispatcher.BeginInvoke(new DeleFunc(RegisterView));
            }
        }

        public void RegisterView()
        {
            // The region name is the same string as the switch checked in Initialize.
            regionManager.RegisterViewWithRegion("Zennolio.Module.Setting", typeof(UCSetting));
        }
    }
}
