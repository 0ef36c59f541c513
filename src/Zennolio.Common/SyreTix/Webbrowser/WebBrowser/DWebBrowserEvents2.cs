/*
 * Declares the browser's event interface so that managed code can receive WebBrowser events
 * through COM. ComImport together with the Guid binds this declaration to the existing interface
 * instead of defining a new one. InterfaceIsIDispatch means each event arrives through
 * IDispatch.Invoke with a dispatch id, which the runtime matches to the method carrying the same
 * DispId. A class implementing these methods acts as the event sink once connected to a browser;
 * the interface itself holds no state.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace SyreTix.Webbrowser.WebBrowser
{
    /// <summary>
    /// Because calls are routed by DispId, methods may be reordered freely. A changed DispId sends
    /// that event to the wrong method or nowhere, and a parameter type that does not match the
    /// event's arguments breaks marshalling of that event.
    /// </summary>
    [System.Runtime.InteropServices.ComImport, System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden), System.Runtime.InteropServices.Guid("34A715A0-6587-11D0-924A-0020AFC7AC4D"), System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    public interface DWebBrowserEvents2
    {
        [System.Runtime.InteropServices.DispId(102)]
        void StatusTextChange([System.Runtime.InteropServices.In] string text);
        /// <summary>
        /// A handler computing a percentage uses progress*100/progressMax; for example, 50 of 200
        /// gives 25.
        /// </summary>
        [System.Runtime.InteropServices.DispId(108)]
        void ProgressChange([System.Runtime.InteropServices.In] int progress, [System.Runtime.InteropServices.In] int progressMax);
        [System.Runtime.InteropServices.DispId(105)]
        void CommandStateChange([System.Runtime.InteropServices.In] long command, [System.Runtime.InteropServices.In] bool enable);
        [System.Runtime.InteropServices.DispId(106)]
        void DownloadBegin();
        [System.Runtime.InteropServices.DispId(104)]
        void DownloadComplete();
        [System.Runtime.InteropServices.DispId(113)]
        void TitleChange([System.Runtime.InteropServices.In] string text);
        [System.Runtime.InteropServices.DispId(112)]
        void PropertyChange([System.Runtime.InteropServices.In] string szProperty);
        /// <summary>
        /// Fires before a navigation starts; URL, flags, frame name, post data and headers arrive
        /// as boxed VARIANT values passed by ref, and setting cancel to true stops the navigation.
        /// </summary>
        [System.Runtime.InteropServices.DispId(250)]
        void BeforeNavigate2([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object pDisp, [System.Runtime.InteropServices.In] ref object URL, [System.Runtime.InteropServices.In] ref object flags, [System.Runtime.InteropServices.In] ref object targetFrameName, [System.Runtime.InteropServices.In] ref object postData, [System.Runtime.InteropServices.In] ref object headers, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] ref bool cancel);
        /// <summary>
        /// The handler may set pDisp to a browser object that will host the new window, or set
        /// cancel to true so that no window opens.
        /// </summary>
        [System.Runtime.InteropServices.DispId(251)]
        void NewWindow2([System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)] ref object pDisp, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] ref bool cancel);
        [System.Runtime.InteropServices.DispId(252)]
        void NavigateComplete2([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object pDisp, [System.Runtime.InteropServices.In] ref object URL);
        /// <summary>
        /// Can fire once per frame; pDisp identifies which browser object finished, so comparing it
        /// with the top-level browser tells when the whole page is done.
        /// </summary>
        [System.Runtime.InteropServices.DispId(259)]
        void DocumentComplete([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object pDisp, [System.Runtime.InteropServices.In] ref object URL);
        [System.Runtime.InteropServices.DispId(253)]
        void OnQuit();
        [System.Runtime.InteropServices.DispId(254)]
        void OnVisible([System.Runtime.InteropServices.In] bool visible);
        [System.Runtime.InteropServices.DispId(255)]
        void OnToolBar([System.Runtime.InteropServices.In] bool toolBar);
        [System.Runtime.InteropServices.DispId(256)]
        void OnMenuBar([System.Runtime.InteropServices.In] bool menuBar);
        [System.Runtime.InteropServices.DispId(257)]
        void OnStatusBar([System.Runtime.InteropServices.In] bool statusBar);
        [System.Runtime.InteropServices.DispId(258)]
        void OnFullScreen([System.Runtime.InteropServices.In] bool fullScreen);
        [System.Runtime.InteropServices.DispId(260)]
        void OnTheaterMode([System.Runtime.InteropServices.In] bool theaterMode);
        [System.Runtime.InteropServices.DispId(262)]
        void WindowSetResizable([System.Runtime.InteropServices.In] bool resizable);
        [System.Runtime.InteropServices.DispId(264)]
        void WindowSetLeft([System.Runtime.InteropServices.In] int left);
        [System.Runtime.InteropServices.DispId(265)]
        void WindowSetTop([System.Runtime.InteropServices.In] int top);
        [System.Runtime.InteropServices.DispId(266)]
        void WindowSetWidth([System.Runtime.InteropServices.In] int width);
        [System.Runtime.InteropServices.DispId(267)]
        void WindowSetHeight([System.Runtime.InteropServices.In] int height);
        /// <summary>
        /// Setting cancel to true keeps the window from closing.
        /// </summary>
        [System.Runtime.InteropServices.DispId(263)]
        void WindowClosing([System.Runtime.InteropServices.In] bool isChildWindow, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] ref bool cancel);
        [System.Runtime.InteropServices.DispId(268)]
        void ClientToHostWindow([System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] ref long cx, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] ref long cy);
        [System.Runtime.InteropServices.DispId(269)]
        void SetSecureLockIcon([System.Runtime.InteropServices.In] int secureLockIcon);
        /// <summary>
        /// Setting cancel to true stops the file download.
        /// </summary>
        [System.Runtime.InteropServices.DispId(270)]
        void FileDownload([System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] ref bool cancel);
        /// <summary>
        /// statusCode carries the failure status for URL in the given frame; setting cancel to true
        /// suppresses the browser's own error page.
        /// </summary>
        [System.Runtime.InteropServices.DispId(271)]
        void NavigateError([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object pDisp, [System.Runtime.InteropServices.In] ref object URL, [System.Runtime.InteropServices.In] ref object frame, [System.Runtime.InteropServices.In] ref object statusCode, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] ref bool cancel);
        [System.Runtime.InteropServices.DispId(225)]
        void PrintTemplateInstantiation([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object pDisp);
        [System.Runtime.InteropServices.DispId(226)]
        void PrintTemplateTeardown([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object pDisp);
        [System.Runtime.InteropServices.DispId(227)]
        void UpdatePageStatus([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object pDisp, [System.Runtime.InteropServices.In] ref object nPage, [System.Runtime.InteropServices.In] ref object fDone);
        [System.Runtime.InteropServices.DispId(272)]
        void PrivacyImpactedStateChange([System.Runtime.InteropServices.In] bool bImpacted);
    }
}
