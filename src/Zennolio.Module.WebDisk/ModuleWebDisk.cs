/*
 * Prism module that registers UCWebDisk with the region of the same name, but only when
 * ValidationRole passes for this module. The region then creates the view when it is shown.
 */
using System.Windows;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Zennolio.Common.BaseClasses;
using Zennolio.Module.WebDisk.Views;

namespace Zennolio.Module.WebDisk
{
    /// <summary>
    ///  WebDisk模块 -- the web disk button in the shell's bottom bar.
    /// </summary>
    public class ModuleWebDisk : ModuleBase, IModule
    {
        public delegate void DeleFunc();

        private IRegionManager regionManager;

        public ModuleWebDisk(IRegionManager regionManager)
        {
            this.regionManager = regionManager;
        }

        public void Initialize()
        {
            if (ValidationRole("Zennolio.Module.WebDisk"))
            {
                // BeginInvoke queues the registration on the UI dispatcher rather than running it
                // inside Initialize.
                Application.Current.Dispatcher.BeginInvoke(new DeleFunc(RegisterView));
            }
        }

        public void RegisterView()
        {
            regionManager.RegisterViewWithRegion("Zennolio.Module.WebDisk", typeof(UCWebDisk));
        }
    }
}
