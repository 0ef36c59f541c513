using System.Windows;
using System.Windows.Controls;

namespace Zennolio.Common.CefBrowser
{
    /// <summary>
    /// 网页加载中 -- the small window CWebBrowser shows while a page loads
    /// </summary>
    public class WebbrowserLoading : Window
    {
        public WebbrowserLoading()
        {
            Width = 200;
            Height = 80;
            WindowStyle = WindowStyle.None;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Content = new TextBlock { Text = "加载中...", HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };
        }
    }
}
