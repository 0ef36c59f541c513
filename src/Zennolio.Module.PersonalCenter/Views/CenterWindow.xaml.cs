/*
 * Provides the code-behind for a personal-center WPF window. The window binds to a
 * PersonalCenterViewModel passed to its constructor, can be dragged with the left mouse button and
 * closes from a button. A bar dims to 0.8 opacity when the pointer leaves it and returns to full
 * opacity when the pointer enters. Clicking an image alternates between running the "sbShow" and
 * "sbHidden" storyboards from the window's resources, with a private flag remembering which one
 * ran last.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Zennolio.Module.PersonalCenter.ViewModel;

namespace Zennolio.Module.PersonalCenter.Views
{
    /// <summary>
    /// CenterWindow.xaml 的交互逻辑
    /// </summary>
    public partial class CenterWindow : Window, INotifyPropertyChanged
    {
        #region WPF本身属性

        #region PropertyChanged事件定义

        /// <summary>
        /// Raises PropertyChanged for the given name; when no handler is subscribed, nothing
        /// happens.
        /// </summary>
        protected void OnNotifyPropertyChanged(string strPropertyName)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(strPropertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #endregion

        #region 构造

        /// <summary>
        /// This constructor leaves DataContext unset, so bindings have no source until one is
        /// assigned.
        /// </summary>
        public CenterWindow()
        {
            InitializeComponent();
        }

        public CenterWindow(PersonalCenterViewModel vm)
        {
            InitializeComponent();
            // The view model becomes the binding source for the XAML.
            this.DataContext = vm;
            this.Loaded += new RoutedEventHandler(MainWindow_Loaded);
        }

        #endregion 构造

        #region 事件

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void canBar_MouseLeave(object sender, MouseEventArgs e)
        {
            canBar.Opacity = 0.8;
        }

        private void canBar_MouseEnter(object sender, MouseEventArgs e)
        {
            canBar.Opacity = 1.0;
        }

        /// <summary>
        /// 鼠标按下移到窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove requires the left button to be held; the check stops other buttons from
            // starting a drag.
            if (e.LeftButton == MouseButtonState.Pressed) this.DragMove();
        }

        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Starts false, so the first click plays sbShow and sets it true, and the second click
        /// plays sbHidden and resets it.
        /// </summary>
        private bool _barVisible = false;
        private void image_Click(object sender, RoutedEventArgs e)
        {
            if (_barVisible)
            {
                Storyboard sbHidden = (Storyboard)this.Resources["sbHidden"];
                sbHidden.Begin();
                _barVisible = false;
            }
            else
            {
                Storyboard sbShow = (Storyboard)this.Resources["sbShow"];
                sbShow.Begin();
                _barVisible = true;
            }
        }

        #endregion 事件
    }
}
