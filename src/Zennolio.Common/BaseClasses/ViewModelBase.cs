using System;
using System.ComponentModel;
using System.Net;
using System.Text;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.ServiceLocation;

namespace Zennolio.Common.BaseClasses
{
    /// <summary>
    /// 视图模型基类 -- the program's event aggregator, change notification, the entity a view
    /// model edits, the network state (0 = online) and the login cookies that every view model shares.
    /// </summary>
    public class ViewModelBase<T> : ModuleBase, INotifyPropertyChanged
    {
        public IEventAggregator eventAggregator;

        public ViewModelBase()
        {
            eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChangedEvent(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// 事件订阅 -- each view model subscribes its events here and calls it itself
        /// </summary>
        protected virtual void EventSubscribe()
        {
        }

        private T _objectEntity;
        public T ObjectEntity
        {
            get { return _objectEntity; }
            set { _objectEntity = value; RaisePropertyChangedEvent("ObjectEntity"); }
        }

        private int _networkState;
        public int NetworkState
        {
            get { return _networkState; }
            set { _networkState = value; RaisePropertyChangedEvent("NetworkState"); }
        }

        /// <summary>
        /// 登录Cookie -- one collection for the whole program, filled by the login
        /// </summary>
        public CookieCollection ObsCookieCollection
        {
            get { return SharedCookies.Collection; }
            set { SharedCookies.Collection = value ?? new CookieCollection(); }
        }

        /// <summary>
        /// 修改配置 -- saved to the exe's appSettings as the settings window does
        /// </summary>
        public static void ChangeConfiguration(string Key, string Value)
        {
            Zennolio.Common.Custom.SystemSetting.ChangeConfiguration(Key, Value);
        }

        /// <summary>
        /// 调用WebAPI -- an HTTP POST to the address with its query as the form body, so that the
        /// user name and password stay out of the address; gives the reply's body
        /// </summary>
        public StringBuilder CallWebAPI(StringBuilder url)
        {
            string[] parts = url.ToString().Split(new[] { '?' }, 2);
            using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                return new StringBuilder(client.UploadString(parts[0], parts.Length > 1 ? parts[1] : ""));
            }
        }

        /// <summary>
        /// 下载图片 -- the bytes at the address, or null when it cannot be read
        /// </summary>
        public static byte[] BitmapToBytes(string url)
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                    return client.DownloadData(url);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

    internal static class SharedCookies
    {
        internal static CookieCollection Collection = new CookieCollection();
    }
}
