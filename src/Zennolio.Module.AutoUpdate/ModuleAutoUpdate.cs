/*
 * A Prism module that, on initialization, asks ValidationRole about the
 * "Zennolio.Module.AutoUpdate" name. If that returns true, it queues registration of the
 * UCAutoUpdate view into the region of the same name. The region manager comes in through the
 * constructor and is kept for that deferred registration.
 */
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Events;
using Zennolio.Module.AutoUpdate;
using Zennolio.Module.AutoUpdate.ViewModel;
using System;
using Zennolio.Common.BaseClasses;
using System.Windows;
using Zennolio.Module.AutoUpdate.Views;
namespace Zennolio.Module.AutoUpdate
{
    public class ModuleAutoUpdate : ModuleBase, IModule
    {
        /// <summary>
        /// 委托
        /// </summary>
        public delegate void DeleFunc();
        //全局区域管理者
        private IRegionManager regionManager;
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="regionManager"></param>
        public ModuleAutoUpdate(IRegionManager regionManager)
        {
            this.regionManager = regionManager;

        }
        /// <summary>
        /// 初始化方法
        /// </summary>
        public void Initialize()
        {

            if (ValidationRole("Zennolio.Module.AutoUpdate"))
            {
                // BeginInvoke returns at once, and RegisterView runs later on the UI thread, so
                // the view is not yet registered when Initialize returns.
                Application.Current.Dispatcher.BeginInvoke(new DeleFunc(RegisterView));
            }
        }

        public void RegisterView()
        {
            //注册视图
            regionManager.RegisterViewWithRegion("Zennolio.Module.AutoUpdate", typeof(UCAutoUpdate));

        }



    }
}
