using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Zennolio.Common.Custom
{
    /// <summary>
    /// 加载遮罩 -- a busy overlay laid over a view while it loads
    /// </summary>
    public class LoadingMask : UserControl
    {
        public LoadingMask()
        {
            Background = new SolidColorBrush(Color.FromArgb(0x66, 0, 0, 0));
            Content = new TextBlock
            {
                Text = "加载中...",
                Foreground = Brushes.White,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            };
        }
    }
}
