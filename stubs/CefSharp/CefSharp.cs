// Plain stand-in for CefSharp (the Chromium renderer), which cannot be had here. It holds the
// members Zennolio's CWebBrowser and WebBrowser.cs use; ChromiumWebBrowser shows the address as
// text instead of rendering the page, asks the request handler about it and reports the load.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Controls;

namespace CefSharp
{
    public interface IWebBrowser
    {
        string Address { get; set; }
    }

    public interface IRequest
    {
        string Url { get; }
    }

    public class WebPluginInfo
    {
    }

    public enum CefErrorCode
    {
        None = 0
    }

    public enum CefTerminationStatus
    {
        AbnormalTermination,
        ProcessWasKilled,
        ProcessCrashed
    }

    public interface IJsDialogHandler
    {
        bool OnJSAlert(IWebBrowser browser, string url, string message);
        bool OnJSBeforeUnload(IWebBrowser browser, string message, bool isReload, out bool allowUnload);
        bool OnJSConfirm(IWebBrowser browser, string url, string message, out bool retval);
        bool OnJSPrompt(IWebBrowser browser, string url, string message, string defaultValue, out bool retval, out string result);
    }

    public interface IRequestHandler
    {
        bool GetAuthCredentials(IWebBrowser browser, bool isProxy, string host, int port, string realm, string scheme, ref string username, ref string password);
        bool OnBeforeBrowse(IWebBrowser browser, IRequest request, bool isRedirect, bool isMainFrame);
        bool OnBeforePluginLoad(IWebBrowser browser, string url, string policyUrl, WebPluginInfo info);
        bool OnBeforeResourceLoad(IWebBrowser browser, IRequest request, bool isMainFrame);
        bool OnCertificateError(IWebBrowser browser, CefErrorCode errorCode, string requestUrl);
        void OnPluginCrashed(IWebBrowser browser, string pluginPath);
        void OnRenderProcessTerminated(IWebBrowser browser, CefTerminationStatus status);
    }

    public class FrameLoadEndEventArgs : EventArgs
    {
        public FrameLoadEndEventArgs(string url, bool isMainFrame)
        {
            Url = url;
            IsMainFrame = isMainFrame;
        }

        public string Url { get; private set; }
        public bool IsMainFrame { get; private set; }
    }

    public class CefSettings
    {
    }

    /// <summary>Keeps the cookies set for each address; there is no engine, but like one it starts once per process.</summary>
    public static class Cef
    {
        public static readonly Dictionary<string, Dictionary<string, string>> Cookies = new Dictionary<string, Dictionary<string, string>>();

        public static bool IsInitialized { get; private set; }

        public static bool Initialize(CefSettings settings, bool shutdownOnProcessExit, bool performDependencyCheck)
        {
            if (IsInitialized)
                throw new InvalidOperationException("CEF can only be initialized once per process.");
            return IsInitialized = true;
        }

        public static bool SetCookie(string url, string domain, string name, string value, DateTime expires)
        {
            lock (Cookies)
            {
                if (!Cookies.TryGetValue(url, out var jar))
                    Cookies[url] = jar = new Dictionary<string, string>();
                jar[name] = value;
            }
            return true;
        }
    }
}

namespace CefSharp.Wpf
{
    public class ChromiumWebBrowser : ContentControl, IWebBrowser, IDisposable
    {
        private class Request : IRequest
        {
            public string Url { get; set; }
        }

        private readonly List<string> history = new List<string>();
        private int position = -1;
        private string address;

        public ChromiumWebBrowser()
        {
            Loaded += (s, e) => Load(address);
        }

        public string Title { get; set; }
        public IRequestHandler RequestHandler { get; set; }
        public event EventHandler<FrameLoadEndEventArgs> FrameLoadEnd;

        public string Address
        {
            get { return address; }
            set
            {
                address = value;
                history.RemoveRange(position + 1, history.Count - position - 1);
                history.Add(value);
                position = history.Count - 1;
                if (IsLoaded) Load(value);
            }
        }

        public bool CanGoBack { get { return position > 0; } }
        public bool CanGoForward { get { return position < history.Count - 1; } }

        public void Back() { Show(history[--position]); }
        public void Forward() { Show(history[++position]); }
        public void Reload() { Load(address); }

        /// <summary>
        /// The empty body binds nothing, so page scripts never see objectToBind. CefSharp, by
        /// contrast, exposes the object to the page's JavaScript under name.
        /// </summary>
        public void RegisterJsObject(string name, object objectToBind)
        {
        }

        /// <summary>
        /// The script is dropped here. CefSharp runs it in the page's main frame without waiting
        /// for a result.
        /// </summary>
        public void ExecuteScriptAsync(string script)
        {
        }

        /// <summary>
        /// Only the shown text is cleared here. CefSharp's Dispose also closes the browser and
        /// frees its native resources.
        /// </summary>
        public void Dispose()
        {
            Content = null;
        }

        private void Show(string url)
        {
            address = url;
            Load(url);
        }

        /// <summary>As the engine does, the request handler and the load event run off the UI thread.</summary>
        private void Load(string url)
        {
            if (string.IsNullOrEmpty(url)) return;
            Content = new TextBlock { Text = url };
            ThreadPool.QueueUserWorkItem(_ =>
            {
                if (RequestHandler != null && RequestHandler.OnBeforeBrowse(this, new Request { Url = url }, false, true))
                    return;
                FrameLoadEnd?.Invoke(this, new FrameLoadEndEventArgs(url, true));
            });
        }
    }
}
