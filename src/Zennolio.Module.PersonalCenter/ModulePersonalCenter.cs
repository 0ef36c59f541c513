/*
 * Registers the personal-center view with its Prism region, but only when the role check for this
 * module name passes. Initialize runs the check and, on success, queues RegisterView on the
 * application dispatcher, so registration happens later on the UI thread rather than inside
 * Initialize.
 */
using System;
using Microsoft.Practices.Prism.Modularity;
using Zennolio.Common.BaseClasses;
using Microsoft.Practices.Prism.Regions;
using Zennolio.Module.PersonalCenter.Views;

namespace Zennolio.Module.PersonalCenter
{
    public class ModulePersonalCenter : ModuleBase, IModule
    {
        /// <summary>
        /// 区域管理器
        /// </summary>
        private IRegionManager regionManager;
        /// <summary>
        /// Prism supplies the region manager through this constructor; RegisterView depends on it
        /// having been set.
        /// </summary>
        public ModulePersonalCenter(IRegionManager regionManager)
		{
			this.regionManager = regionManager;
        }
        /// <summary>
        /// 定义的代理方法
        /// </summary>
        public delegate void DeleFunc();

        /// <summary>
        /// 初始化一个模块。模块可能调用区域运行时服务器发现区域或一个入口试图载入模块。
        /// </summary>
        public void Initialize()
        {
            //通过权限控制某部分的显示隐藏
            bool role = ValidationRole("Zennolio.Module.PersonalCenter");
            if (role)
            {
                //调用主界面，进行显示
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new DeleFunc(RegisterView));
            }
        }
      
        /// <summary>
        /// 将视图注入到指定的区域里面
        /// </summary>
        public void RegisterView()
        {
            regionManager.RegisterViewWithRegion("Zennolio.Module.PersonalCenter", typeof(UCPersonalCenter));
        }  
    }
}
