/*
 * Hosts a CefSharp Chromium browser inside a WPF window. The constructor chosen sets the window's
 * size, state and visible borders. Show or Navigate then loads an address, first copying any
 * stored cookies into CEF. When the main frame finishes loading, the loading mask is hidden. On
 * matching pages a script is injected that lets the page call back into this window through the
 * registered "callbackObj". The close and log-out methods dispose the browser; log-out also
 * publishes a LoginOutEvent through Prism's event aggregator.
 */
using System;
using System.Net;
using System.Security.Permissions;
using System.Windows;
using System.Windows.Input;
using CefSharp;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.ServiceLocation;
using Zennolio.Common.WebBrowser;
using CefSharp.Wpf;

namespace Zennolio.Common.CefBrowser
{
    /// <summary>
    /// Interaction logic for CWebBrowser.xaml
    /// </summary>
    public partial class CWebBrowser : Window
    {
        /// <summary>
        /// Every constructor overwrites this, so it always points at the most recently created
        /// window.
        /// </summary>
        public static CWebBrowser Instance;
        /// <summary>
        /// Only the title, width and height constructor assigns this; LoginOut falls back to the
        /// program's aggregator.
        /// </summary>
        public IEventAggregator eventAggregator;
        /// <summary>
        /// Navigate shows and activates this if it is set; no constructor assigns it.
        /// </summary>
        private WebbrowserLoading webloading;
        /// <summary>
        /// Created by every constructor but only placed into the cwBrowser host by Navigate, so it
        /// stays off-screen until an address is loaded.
        /// </summary>
        public ChromiumWebBrowser browser;

        #region 属性
        /// <summary>
        /// 连接地址
        /// </summary>
        private string _addressTemp;
        /// <summary>
        /// Holds the address Navigate last received; Navigate passes it to both Cef.SetCookie and
        /// browser.Address, so the cookies are scoped to the page being opened.
        /// </summary>
        public string AddressTemp
        {
            get { return _addressTemp; }
            set { _addressTemp = value; }
        }

        private ICommand _goCommand;
        /// <summary>
        /// These command properties are plain storage; nothing in this class assigns or invokes
        /// them.
        /// </summary>
        public ICommand GoCommand
        {
            get { return _goCommand; }
            set { _goCommand = value; }
        }

        private ICommand _homeCommand;
        public ICommand HomeCommand
        {
            get { return _homeCommand; }
            set { _homeCommand = value; }
        }

        private ICommand _executeJavaScriptCommand;
        public ICommand ExecuteJavaScriptCommand
        {
            get { return _executeJavaScriptCommand; }
            set { _executeJavaScriptCommand = value; }
        }

        private ICommand _evaluateJavaScriptCommand;
        public ICommand EvaluateJavaScriptCommand
        {
            get { return _evaluateJavaScriptCommand; }
            set { _evaluateJavaScriptCommand = value; }
        }

        private string _title;
        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        private string _strUri;
        /// <summary>
        /// 连接地址
        /// </summary>
        public string strUri
        {
            get { return _strUri; }
            set { _strUri = value; }
        }
        #endregion 属性
        /// <summary>
        /// 全屏
        /// </summary>
        public CWebBrowser(string title)
        {
            InitializeComponent();
            // Maximized, with a white opaque border behind the browser.
            this.WindowState = WindowState.Maximized;
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            browser = new ChromiumWebBrowser();
            browser.Title = title;
            this.Title = title;
            cwBrowserBorder.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);
            cwBrowserBorder.Opacity = 1;
            Instance = this;
        }
        /// <summary>
        /// 自定义
        /// </summary>
        /// <param name="width">宽度</param>
        /// <param name="height">高度</param>
        public CWebBrowser(double width, double height)
        {
            InitializeComponent();
            // Although the window is maximized, only the browser and borderNew take the given
            // width and height. The other borders are collapsed and the background is transparent,
            // so the page appears as a fixed-size panel over whatever lies behind.
            this.WindowState = WindowState.Maximized;
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            browser = new ChromiumWebBrowser();
            browser.Width = width;
            browser.Height = height;
            browser.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            borderBack.Visibility = Visibility.Collapsed;
            borderBase.Visibility = Visibility.Collapsed;
            cwBrowserBorder.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            borderMain.Visibility = Visibility.Visible;
            borderNew.Visibility = Visibility.Visible;
            borderNew.Width = width;
            borderNew.Height = height;
            Instance = this;
        }
        /// <summary>
        /// 自定义带标题
        /// </summary>
        /// <param name="title">标题</param>
        /// <param name="width">宽度</param>
        /// <param name="height">高度</param>
        public CWebBrowser(string title, double width, double height)
        {
            InitializeComponent();
            // Only this constructor resolves the aggregator, and only it opens a normal-state
            // window sized to the arguments rather than maximized.
            eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
            this.WindowState = WindowState.Normal;
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            browser = new ChromiumWebBrowser();
            cwBrowserBorder.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);
            cwBrowserBorder.Opacity = 1;
            this.Width = width;
            this.Height = height;
            this.Title = title;
            Instance = this;
        }

        /// <summary>
        /// 全屏
        /// </summary>
        /// <param name="title">标题</param>
        /// <param name="m_ObsCookieCollection">cookie集合</param>
        public CWebBrowser(string title, CookieCollection m_ObsCookieCollection)
        {
            InitializeComponent();
            // Stored for Navigate, which copies up to two of these cookies into CEF before setting
            // the address.
            ObsCookieCollection = m_ObsCookieCollection;
            this.WindowState = WindowState.Maximized;
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            browser = new ChromiumWebBrowser();
            browser.Title = title;
            this.Title = title;
            cwBrowserBorder.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);
            cwBrowserBorder.Opacity = 1;
            Instance = this;
        }
        /// <summary>
        /// Registers the "callbackObj" JS object, the FrameLoadEnd handler and the request handler
        /// on the browser, then puts the browser into cwBrowser. Any exception raised here is shown
        /// in a MessageAlert dialog rather than thrown to the caller.
        /// </summary>
        public void Navigate(string address)
        {
            try
            {
                AddressTemp = address;
                if (webloading != null)
                {
                    webloading.Show();
                    webloading.Activate();
                }
                // CEF starts once per process, before any cookie is set.
                CefSettings cefSettings = new CefSettings();
                if (!Cef.IsInitialized)
                    Cef.Initialize(cefSettings, true, false);
                if (ObsCookieCollection != null && ObsCookieCollection.Count > 0)
                {
                    // Only the first two cookies in the collection are copied, each for the target
                    // address with an empty domain, alive for a day. Any further cookies are ignored.
                    Cef.SetCookie(AddressTemp, "", ObsCookieCollection[0].Name, ObsCookieCollection[0].Value, DateTime.Now.AddDays(1));
                    if (ObsCookieCollection.Count > 1)
                    {
                        Cef.SetCookie(AddressTemp, "", ObsCookieCollection[1].Name, ObsCookieCollection[1].Value, DateTime.Now.AddDays(1));
                    }
                }
                browser.Address = AddressTemp;
                // Page script reaches this window through callbackObj; browser_FrameLoadEnd wires
                // a page element to callbackObj.closeWindow().
                browser.RegisterJsObject("callbackObj", new CallbackObjectForJs { Owner = this });
                browser.FrameLoadEnd += browser_FrameLoadEnd;
                browser.RequestHandler = new RequestHandler();
                cwBrowser.Content = browser;
            }
            catch (Exception exc)
            {
                new Zennolio.Common.Custom.MessageAlert(0, "操作提示:", exc.Message).ShowDialog();
            }
        }
        /// <summary>
        /// CefSharp raises this event off the WPF UI thread, so the UI changes are marshalled
        /// through the dispatcher. The task is waited on, so the handler returns only after the
        /// mask is hidden and the script queued.
        /// </summary>
        private void browser_FrameLoadEnd(object sender, FrameLoadEndEventArgs e)
        {
            // Subframes also raise this event; acting only on the main frame keeps the mask and
            // script step to one run per page load.
            if (e.IsMainFrame)
            {
                var waitForPageLoadTask = new System.Threading.Tasks.Task(() =>
                        Application.Current.Dispatcher.Invoke((Action)(() =>
                        {
                            LoadingMask.Visibility = Visibility.Hidden;
                            if (browser.Address.IndexOf("App") > 0)
                            {
                                // Makes the first child of the "history" element inside the
                                // "selfAdapting" iframe call callbackObj.closeWindow() when
                                // clicked.
                                browser.ExecuteScriptAsync("document.getElementById('selfAdapting').contentWindow.document.getElementById('history').children[0].onclick=function(){callbackObj.closeWindow();}");
                            }
                        })));

                waitForPageLoadTask.Start();
                waitForPageLoadTask.Wait();
            }
        }

        private CookieCollection _ObsCookieCollection;
        public CookieCollection ObsCookieCollection
        {
            get { return _ObsCookieCollection; }
            set { _ObsCookieCollection = value; }
        }

        private double _thumbHeight;
        /// <summary>
        /// 浮层高度
        /// </summary>
        public double ThumbHeight
        {
            get { return _thumbHeight; }
            set { _thumbHeight = value; }

        }

        #region 事件
        /// <summary>
        /// Does nothing for a null or empty address; otherwise it shows the stored title in
        /// txtTitle and navigates. It does not call Window.Show.
        /// </summary>
        public void Show(string strUri)
        {
            if (!string.IsNullOrEmpty(strUri))
            {
                txtTitle.Text = this.Title;
                this.strUri = strUri;
                this.Navigate(strUri);
            }
        }
        /// <summary>
        /// The browser is disposed before Close, so CEF resources are released even if closing is
        /// cancelled.
        /// </summary>
        public void Button_Click(object sender, RoutedEventArgs e)
        {
            if (browser != null)
            {
                browser.Dispose();
            }

            this.Close();
        }

        /// <summary>
        /// The back and forward handlers check CanGoBack and CanGoForward first, so at either end
        /// of the history a click does nothing.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            if (browser.CanGoBack)
            {
                browser.Back();
            }
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            if (browser.CanGoForward)
            {
                browser.Forward();
            }
        }

        private void Button_Click_3(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any exception from Reload is discarded.
                browser.Reload();
            }
            catch (Exception)
            {

            }
        }
        #endregion
        /// <summary>
        /// 退出
        /// </summary>
        public void LoginOut()
        {
            // Disposes the browser but leaves the window open; the event is published with the
            // payload "test" to subscribers of LoginOutEvent.
            if (browser != null)
            {
                browser.Dispose();
            }
            (eventAggregator ?? ServiceLocator.Current.GetInstance<IEventAggregator>()).GetEvent<LoginOutEvent>().Publish("test");
        }
    }
}
