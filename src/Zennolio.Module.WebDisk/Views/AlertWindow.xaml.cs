/*
 * Code-behind for a confirmation window that uses the shared WebDiskViewModel instance as its data
 * context and records whether the Yes button closed it. An overload also shows or hides the
 * delete-file elements.
 */
using System.Windows;
using System.Windows.Controls;
using Zennolio.Module.WebDisk.ViewModel;

namespace Zennolio.Module.WebDisk.Views
{
    /// <summary>
    /// AlertWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AlertWindow : Window
    {
        /// <summary>
        /// Only btn_Yes_Click sets this. The other buttons and any other way of closing leave it
        /// false, so callers read it after the window closes.
        /// </summary>
        public bool YesBtnSelected = false;
        public Visibility isCheckBoxVisible = Visibility.Collapsed;
        public AlertWindow()
        {
            InitializeComponent();
            // Creates the shared WebDiskViewModel.DiskInstance on first use, so every window binds
            // to the same instance.
            if (WebDiskViewModel.DiskInstance == null)
                WebDiskViewModel.DiskInstance = new WebDiskViewModel();
            this.DataContext = WebDiskViewModel.DiskInstance;
            this.DataContext = WebDiskViewModel.DiskInstance;
        }
        public AlertWindow(Visibility isVisible)
        {
            InitializeComponent();
            if (WebDiskViewModel.DiskInstance == null)
                WebDiskViewModel.DiskInstance = new WebDiskViewModel();
            this.DataContext = WebDiskViewModel.DiskInstance;
            this.DataContext = WebDiskViewModel.DiskInstance;
            // The same value drives both isDeleteFile and IsDeleteText.
            isDeleteFile.Visibility = isVisible;
            IsDeleteText.Visibility = isVisible;
        }

        private void btn_Yes_Click(object sender, RoutedEventArgs e)
        {
            YesBtnSelected = true;
            this.Close();
        }

        /// <summary>
        /// Closes without setting YesBtnSelected, which counts as a decline.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
