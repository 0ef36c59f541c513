/*
 * A view model that reacts to aggregated events by starting update checks through
 * Updater.CheckUpdateStatus. A login success runs UpdateCommand and a check-update menu event runs
 * CheckUpdateCommand, each only while NetworkState is 0, while network events only record the new
 * state. Both commands queue work on the dispatcher that reads IsAutoUpdate, UpdatePath and
 * Version through GetUriByKey. They differ only in the last argument, which is false for login and
 * true for the menu.
 */
using Microsoft.Practices.Prism.Commands;
using System;
using Zennolio.Common.BaseClasses;
using System.Windows.Input;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;
using Zennolio.Common;
using Zennolio.Common.Model;


namespace Zennolio.Module.AutoUpdate.ViewModel
{
    public class AutoUpdateViewModel : ViewModelBase<HQ_User>
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        public AutoUpdateViewModel()
        {
            //事件接受
            EventSubscribe();

        }

        //事件接受方法
        protected override void EventSubscribe()
        {
            //登录成功
            eventAggregator.GetEvent<LoginSuccessEvent>().Subscribe(LoginSuccess);
            //网络状态改变
            eventAggregator.GetEvent<NetworkStateChangedEvent>().Subscribe(NetworkStateChanged);
            //检查更新菜单
            eventAggregator.GetEvent<CheckUpdateEvent>().Subscribe(CheckUpdate);
            base.EventSubscribe();
        }

        /// <summary>
        /// 检查更新菜单发生点击事件时调用的方法
        /// </summary>
        /// <param name="objParam">参数</param>
        private void CheckUpdate(object objParam)
        {
            // A state of 0 counts as a working network; any other value skips the check without
            // any notice.
            if (NetworkState == 0)//网络状态畅通
            {
                CheckUpdateCommand.Execute(objParam);
            }
        }

        /// <summary>
        /// 网络状态改变处理的方法
        /// </summary>
        /// <param name="state">网络状态</param>
        private void NetworkStateChanged(int state)
        {
            //如果信号源不同，网络状态发生了改变
            if (NetworkState != state)
            {

                // Only the stored value changes here, so regaining the network does not start a
                // check by itself.
                NetworkState = state;
            }
        }


        /// <summary>
        /// 登录成功，处理的方法
        /// </summary>
        /// <param name="user">远程数据模型</param>
        private void LoginSuccess(HQ_User user)
        {
            if (NetworkState == 0)//网络状态畅通
            {
                UpdateCommand.Execute(user);
            }

        }


        /// <summary>
        /// 软件自动更新
        /// </summary>
        public ICommand UpdateCommand
        {
            get
            {

                // Each read of this property builds a new DelegateCommand, so the same instance is
                // never returned twice; the lambda does not use the user it receives.
                return new DelegateCommand<HQ_User>((user) =>
                {

                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>//发送异步请求
                    {
                        // A missing or empty IsAutoUpdate setting becomes "false", and GetUriByKey
                        // is called a second time to read the actual value. bool.Parse accepts
                        // only true or false text, so a value such as "yes" throws inside the
                        // dispatched action.
                        string isAutoUpdate = string.IsNullOrEmpty(GetUriByKey("IsAutoUpdate")) == true ? "false" : GetUriByKey("IsAutoUpdate");

                        if (bool.Parse(isAutoUpdate) == true)
                        {
                            string strUpdatePath = GetUriByKey("UpdatePath");//升级路径
                            Updater.CheckUpdateStatus(strUpdatePath, GetUriByKey("Version"), false);//检测是否需要进行更新
                        }

                    }));


                });
            }
        }


        public ICommand CheckUpdateCommand
        {
            get
            {

                return new DelegateCommand<HQ_User>((user) =>
                {

                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>//发送异步请求
                    {
                        string isAutoUpdate = string.IsNullOrEmpty(GetUriByKey("IsAutoUpdate")) == true ? "false" : GetUriByKey("IsAutoUpdate");

                        if (bool.Parse(isAutoUpdate) == true)
                        {
                            string strUpdatePath = GetUriByKey("UpdatePath");//升级路径
                            Updater.CheckUpdateStatus(strUpdatePath, GetUriByKey("Version"), true);//检测是否需要进行更新
                        }

                    }));


                });
            }
        }


    }
}
