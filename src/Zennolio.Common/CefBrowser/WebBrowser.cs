/*
 * Hooks a CefSharp ChromiumWebBrowser, hosted in a CWebBrowser window, into the application's own
 * dialogs and window actions. JavaScript alert and confirm are shown as modal MessageAlert
 * dialogs, while beforeunload and prompt get CefSharp's default handling. Navigation to two exact
 * portal URLs is cancelled and turned into calls on the owning CWebBrowser, queued to the WPF UI
 * thread. All other request callbacks return false, so CefSharp behaves as usual. Page script can
 * close its window through CallbackObjectForJs, using the same Button_Click path.
 */
using Zennolio.Common.Custom;
using CefSharp;
using CefSharp.Wpf;
using System;
using System.Security.Cryptography;
using System.Timers;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Threading;

namespace Zennolio.Common.CefBrowser
{
    public class JsDialogHandler : IJsDialogHandler
    {
        bool IJsDialogHandler.OnJSAlert(IWebBrowser browser, string url, string message)
        {
            MessageAlert alert = new MessageAlert(0, "操作提示:", message);
            alert.ShowDialog();
            // Returning true tells CefSharp the alert was handled, so its built-in dialog is not
            // shown as well.
            return true;
        }

        bool IJsDialogHandler.OnJSBeforeUnload(IWebBrowser browser, string message, bool isReload, out bool allowUnload)
        {
            allowUnload = false;
            // Returning false hands the beforeunload dialog back to CefSharp's default handling.
            return false;
        }

        bool IJsDialogHandler.OnJSConfirm(IWebBrowser browser, string url, string message, out bool retval)
        {
            MessageAlert alert = new MessageAlert(1, "操作提示:",message);
            alert.ShowDialog();
            // The dialog was shown either way; retval carries the answer.
            retval = alert.YesBtnSelected;
            return true;
        }

        bool IJsDialogHandler.OnJSPrompt(IWebBrowser browser, string url, string message, string defaultValue, out bool retval, out string result)
        {
            retval = false;
            result = "";
            // False lets the default prompt behaviour run; the out values are set only because C#
            // requires them.
            return false;
        }
    }

    public class RequestHandler : IRequestHandler
    {
        bool IRequestHandler.GetAuthCredentials(IWebBrowser browser, bool isProxy, string host, int port, string realm, string scheme, ref string username, ref string password)
        {
            // False cancels the authentication request, so no credentials are supplied.
            return false;
        }
        

        bool IRequestHandler.OnBeforeBrowse(IWebBrowser browser, IRequest request, bool isRedirect, bool isMainFrame)
        {
            // URLs are matched by exact string equality, so a query string or a missing trailing
            // slash falls through and loads normally.
            if (request.Url == "http://www.portal.example/")
            {
                // The window of this browser is closed instead of loading the portal home; dispatched
                // to the UI thread because this callback does not run on it, and returning true
                // cancels the navigation.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => ((CWebBrowser)Window.GetWindow((ChromiumWebBrowser)browser)).Button_Click(null,null)));
                return true;
            }
            else if (request.Url == "http://www.portal.example/LoginOut.aspx")
            {
                // LoginOut runs later on the UI thread, and the logout page itself is never
                // loaded.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => ((CWebBrowser)Window.GetWindow((ChromiumWebBrowser)browser)).LoginOut()));
                return true;
            }
            else
                return false;
        }

        bool IRequestHandler.OnBeforePluginLoad(IWebBrowser browser, string url, string policyUrl, WebPluginInfo info)
        {
            return false;
        }

        bool IRequestHandler.OnBeforeResourceLoad(IWebBrowser browser, IRequest request, bool isMainFrame)
        {
            return false;
        }

        bool IRequestHandler.OnCertificateError(IWebBrowser browser, CefErrorCode errorCode, string requestUrl)
        {
            return false;
        }

        void IRequestHandler.OnPluginCrashed(IWebBrowser browser, string pluginPath)
        {
        }

        void IRequestHandler.OnRenderProcessTerminated(IWebBrowser browser, CefTerminationStatus status)
        {
        }
    }

    /// <summary>
    /// 辅助类：用于JS调用C#
    /// </summary>
    public class CallbackObjectForJs
    {
        /// <summary>The window whose page holds this object.</summary>
        public CWebBrowser Owner;

        /// <summary>
        /// 自定义的关闭事件，JS调用时会触发C#的响应事件
        /// </summary>
        public void closeWindow()
        {
            // Owner must be set before script calls this; the close is queued, so script continues
            // at once.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => Owner.Button_Click(null, null)));
        }
    }
}
