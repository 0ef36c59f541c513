/*
 * A Prism module that, if its role check passes, queues the registration of two views into named
 * regions onto the WPF dispatcher.
 */
using System;
using System.Windows;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Zennolio.Common.BaseClasses;
using Zennolio.Module.Experiment.Views;
using Zennolio.Common;
namespace Zennolio.Module.Experiment
{
    public class ModuleExperiment : ModuleBase, IModule
    {
        private readonly IRegionManager regionManager;

        public ModuleExperiment(IRegionManager regionManager)
        {
            this.regionManager = regionManager;
        }

        public void Initialize()
        {
            // If ValidationRole rejects the module name, nothing is registered and both regions
            // stay empty.
            if (!ValidationRole("Zennolio.Module.Experiment")) return;
            // BeginInvoke queues RegisterView on the UI thread and returns at once, so the views
            // are registered after Initialize has finished.
            Application.Current.Dispatcher.BeginInvoke(new DeleFunc(RegisterView));
        }

        public delegate void DeleFunc();
        public void RegisterView()
        {
            // The region manager creates each view type when its named region appears.
            regionManager.RegisterViewWithRegion("Zennolio.Module.ExperimentButton", typeof(UCExperimentButton));
            regionManager.RegisterViewWithRegion("Zennolio.Module.Experiment", typeof(UCExperiment));
        }
    }
}
