/*
 * Registers the login view into its region when Prism initializes the module, but only if the base
 * class's role check for that same name passes.
 */
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.Modularity;
using Zennolio.Module.Login.Views;
using Zennolio.Common.BaseClasses;

namespace Zennolio.Module.Login
{
    public class ModuleLogin : ModuleBase,IModule
    {
        IRegionManager regionManager = null;

        /// <summary>
        /// The region manager comes from Prism's container and is kept for use later in Initialize.
        /// </summary>
        public ModuleLogin(IRegionManager regionManager)
        {
           this.regionManager = regionManager;          
        }
        public void Initialize()
        {
            if (base.ValidationRole("Zennolio.Module.Login"))
            {
                regionManager.RegisterViewWithRegion("Zennolio.Module.Login", typeof(UCLogin));
            }
            
        }
    }
}
