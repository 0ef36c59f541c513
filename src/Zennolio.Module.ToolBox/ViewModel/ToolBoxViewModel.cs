using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using Microsoft.Practices.Prism.Commands;
using Zennolio.Common;
using Zennolio.Common.BaseClasses;

namespace Zennolio.Module.ToolBox.ViewModel
{
    /// <summary>
    /// 工具箱 -- the button's command publishes ShowToolBoxEvent; the panel's view model shows and
    /// hides the panel in the shell's UCToolBoxRegion, with the screen around it cut into its
    /// pictures, as the experiment panel does.
    /// </summary>
    public class ToolBoxViewModel : ViewModelBase<object>
    {
        private readonly UserControl ucToolBox;
        private double borderHeight;

        /// <summary>For the toolbox button.</summary>
        public ToolBoxViewModel()
        {
        }

        /// <summary>For the toolbox panel.</summary>
        public ToolBoxViewModel(UserControl userControl)
        {
            ucToolBox = userControl;
            EventSubscribe();
        }

        protected override void EventSubscribe()
        {
            eventAggregator.GetEvent<ShowToolBoxEvent>().Subscribe(obj => Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                CutScreen((FrameworkElement)obj);
                Show(true);
            })));
            eventAggregator.GetEvent<HideToolBoxEvent>().Subscribe(obj => Application.Current.Dispatcher.BeginInvoke(new Action(() => Show(false))));
            base.EventSubscribe();
        }

        /// <summary>
        /// 打开工具箱
        /// </summary>
        public ICommand OpenToolBoxCommand
        {
            get
            {
                return new DelegateCommand<FrameworkElement>(element => eventAggregator.GetEvent<ShowToolBoxEvent>().Publish(element));
            }
        }

        /// <summary>
        /// The screen above and below the toolbox button, cut into the panel's pictures before the
        /// panel shows, as the experiment panel does; a press on them hides the panel.
        /// </summary>
        private void CutScreen(FrameworkElement button)
        {
            System.Drawing.Rectangle r = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
            Point p = button.TransformToAncestor(Window.GetWindow(ucToolBox)).Transform(new Point(0, 0));
            int height = (int)(p.Y + 15);
            ((Image)ucToolBox.FindName("imgTop")).Source = Cut(0, 0, r.Width, height);
            ((Image)ucToolBox.FindName("imgBottom")).Source = Cut(0, height, r.Width, r.Height - height);
            ((Grid)ucToolBox.FindName("gridSecond")).Width = r.Width;
            ((Image)ucToolBox.FindName("imageThumb")).Margin = new Thickness(p.X + 26, 0, r.Width - p.X - 45, 0);
        }

        private static BitmapSource Cut(int x, int y, int width, int height)
        {
            using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(width, height))
            {
                using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
                    graphics.CopyFromScreen(x, y, 0, 0, bitmap.Size);
                return Imaging.CreateBitmapSourceFromHBitmap(bitmap.GetHbitmap(), IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }
        }

        /// <summary>The region shows at once and the panel slides open, or slides shut and the region hides.</summary>
        private void Show(bool show)
        {
            ContentControl region = Window.GetWindow(ucToolBox).FindName("UCToolBoxRegion") as ContentControl;
            Border border = ucToolBox.FindName("border") as Border;
            if (show)
            {
                region.Visibility = Visibility.Visible;
                if (borderHeight <= 0)
                    borderHeight = border.ActualHeight;
            }
            DoubleAnimation animation = new DoubleAnimation(show ? 0 : borderHeight, show ? borderHeight : 0, new Duration(TimeSpan.FromSeconds(0.3)));
            if (!show)
                animation.Completed += (s, e) => region.Visibility = Visibility.Hidden;
            border.BeginAnimation(FrameworkElement.HeightProperty, animation);
        }
    }
}
