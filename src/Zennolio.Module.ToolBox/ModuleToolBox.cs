/*
 * Prism module that, when its name passes ValidationRole, schedules registration of the toolbox
 * view and its button view with two named regions on the WPF UI dispatcher.
 */
using System;
using System.Windows;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Zennolio.Common.BaseClasses;
using Zennolio.Module.ToolBox.Views;

namespace Zennolio.Module.ToolBox
{
    /// <summary>
    ///  ToolBox模块.
    /// </summary>
    public class ModuleToolBox : ModuleBase, IModule
    {
        public delegate void DeleFunc();

        private IRegionManager regionManager;
        
        public ModuleToolBox(IRegionManager regionManager)
        {
            this.regionManager = regionManager;
        }
        /// <summary>
        /// 注入该模块需要显示的区域.
        /// </summary>
        public void Initialize()
        {
            if(ValidationRole("Zennolio.Module.ToolBox"))
            {
                // BeginInvoke queues RegisterView asynchronously, so registration runs later on
                // the UI thread rather than inside Initialize.
                Application.Current.Dispatcher.BeginInvoke(new DeleFunc(RegisterView));
            }
        }

        public void RegisterView()
        {
            // Prism creates each registered view type when a region with the matching name is
            // shown.
            regionManager.RegisterViewWithRegion("Zennolio.Module.ToolBox", typeof(UCToolBox));
            regionManager.RegisterViewWithRegion("ToolBoxButton", typeof(UCToolBoxButton));
        }
    }
}
