/*
 * Registers the newbie-guide view into a Prism region after a role check, deferring registration
 * to the WPF dispatcher.
 */
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Zennolio.Common.BaseClasses;
using Zennolio.Module.NewbieGuide.Views;
using System;
using System.Windows;

namespace Zennolio.Module.NewbieGuide {
	public class ModuleNewbieGuide : ModuleBase, Microsoft.Practices.Prism.Modularity.IModule {
		IRegionManager regionManager;

		public ModuleNewbieGuide(IRegionManager regionManager) {
			this.regionManager = regionManager;
		}

		public void Initialize() {
			// When the base-class role check fails, no view is registered.
			if (base.ValidationRole("Zennolio.Module.NewbieGuide")) {
				// BeginInvoke queues the work, so registration runs after Initialize returns.
				Application.Current.Dispatcher.BeginInvoke(new DeleFunc(RegisterView));
			}
		}

		public delegate void DeleFunc();

		public void RegisterView() {
			regionManager.RegisterViewWithRegion("Zennolio.Module.NewbieGuide", typeof(UCNewbieGuide));
		}
	}
}
