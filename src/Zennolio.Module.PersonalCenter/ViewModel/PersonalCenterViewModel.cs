/*
 * Backs the personal-center view by following login, logout and network-state events, and by
 * opening web pages in a browser window on command. The constructor subscribes the handlers, so a
 * login stores the user in ObjectEntity and a logout republishes that same object as a restart
 * request. The open-web command checks NetworkState first, and only state 0 goes on to OpenWeb,
 * which maps the page kind to a title and a configured URL and shows a new browser window.
 */
using Microsoft.Practices.Prism.Commands;
using Zennolio.Common;
using Zennolio.Common.BaseClasses;
using Zennolio.Common.CefBrowser;
using Zennolio.Common.Custom;
using Zennolio.Common.Enum;
using Zennolio.Common.Model;
using System;
using System.Reflection;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Zennolio.Module.PersonalCenter.ViewModel
{
    public class PersonalCenterViewModel : ViewModelBase<HQ_User>
    {
        /// <summary>
        /// Holds the most recently opened browser window; each OpenWeb call replaces it.
        /// </summary>
        private CWebBrowser cefWebAppWindow;
        public PersonalCenterViewModel()
        {
            EventSubscribe();
        }

        /// <summary>
        /// Adds this class's handlers before the base subscriptions, so every constructed view
        /// model listens to all three events.
        /// </summary>
        protected override void EventSubscribe()
        {
            eventAggregator.GetEvent<LoginSuccessEvent>().Subscribe(LoginSuccess);
            eventAggregator.GetEvent<LoginOutEvent>().Subscribe(LoginOut);
            eventAggregator.GetEvent<NetworkStateChangedEvent>().Subscribe(NetworkStateChanged);
            base.EventSubscribe();
        }
        /// <summary>
        /// 网络状态发生变化事件
        /// </summary>
        private void NetworkStateChanged(int state)
        {
            if (NetworkState != state)
            {
                NetworkState = state;
            }
        }

        /// <summary>
        /// ObjectEntity becomes the logged-in user; LoginOut later publishes this same object.
        /// </summary>
        private void LoginSuccess(HQ_User user)
        {
            ObjectEntity = user;
        }

        /// <summary>
        /// 打开网站
        /// </summary>
        public ICommand OpenWebBrowserCommand
        {
            // A new command object is built on each read of this property.
            get
            {
                // The view passes "2" as a string; it is parsed into the UriEnum it names.
                return new DelegateCommand<object>(uriType =>
                    {
                        // Any state other than 0 skips parsing and shows the offline-mode alert
                        // modally instead.
                        if (NetworkState == 0)
                        {
                            // Enum.Parse accepts either a member name or its numeric text; text
                            // matching neither throws here.
                            UriEnum uri = (UriEnum)System.Enum.Parse(typeof(UriEnum), uriType.ToString());
                            OpenWeb(uri);
                        }
                        else
                        {
                            MessageAlert alert = new MessageAlert(0, "脱机模式提醒", "您当前以脱机模式登录，不能使用该功能，请以联机模式登录系统;");
                            alert.ShowDialog();
                        }
                        return;
                    });
            }
        }

        #region 用户操作

        /// <summary>
        /// 打开网站
        /// </summary>
        /// <param name="uriType">网站类型</param>
        public void OpenWeb(UriEnum uriType)
        {
            string title = string.Empty;
            string url = string.Empty;
            // A value outside these three cases leaves title and url empty, yet a window is still
            // opened below.
            switch (uriType)
            {
                case UriEnum.Registration:
                    title = "注册";
                    url = GetUriByKey("Registration");
                    break;
                case UriEnum.ForgotPassword:
                    title = "忘记密码";
                    url = GetUriByKey("ForgotPassword");
                    break;
                case UriEnum.Home:
                    title = "个人中心";
                    url = GetUriByKey("Home");
                    break;
            }

            // Each page gets a new browser window; the personal-center one also shares the cookies.
            if (uriType == UriEnum.Home)
            {
                // Before the window opens, a request for personal-center data is published with
                // the function code.
                eventAggregator.GetEvent<GetUseDataEvent>().Publish((int)FunNameEnum.fun_PersonalCenter);//获取个人中心数据
                cefWebAppWindow = new CWebBrowser(title, 828, 602);
                cefWebAppWindow.ObsCookieCollection = ObsCookieCollection;
                cefWebAppWindow.WindowState = WindowState.Normal;
                cefWebAppWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                cefWebAppWindow.Title = title;
                cefWebAppWindow.Show(url);
                cefWebAppWindow.ShowDialog();
            }
            else
            {
                cefWebAppWindow = new CWebBrowser(title, 828, 602);
                cefWebAppWindow.Title = title;
                cefWebAppWindow.Show(url);
                cefWebAppWindow.ShowDialog();
            }
        }
        
        /// <summary>
        /// 遍历父控件，获取指定类型的控件
        /// </summary>
        public static T FindVisualParent<T>(DependencyObject obj) where T : class
        {
            // The walk starts at obj itself, so obj is returned when it already is a T; reaching
            // the root with no match gives null.
            while (obj != null)
            {
                if (obj is T)
                    return obj as T;

                obj = VisualTreeHelper.GetParent(obj);
            }
            return null;
        }

        /// <summary>
        /// 退出用户的登录
        /// </summary>
        /// <param name="obj"></param>
        public void LoginOut(object obj)
        {
            // ObjectEntity is whatever the last LoginSuccess stored, or its initial value if no
            // login arrived.
            eventAggregator.GetEvent<RestartWindowEvent>().Publish(ObjectEntity);
        }
        #endregion
    }
}
