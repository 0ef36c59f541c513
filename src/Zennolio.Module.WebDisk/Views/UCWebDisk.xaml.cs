/*
 * Code-behind for the web disk view. Each control uses the static WebDiskViewModel.DiskInstance as
 * its DataContext and creates it on first construction, so later controls share it.
 */
using System.Windows;
using System.Windows.Controls;

using Zennolio.Module.WebDisk.ViewModel;

namespace Zennolio.Module.WebDisk.Views
{
    /// <summary>
    /// UCWebDisk.xaml 的交互逻辑
    /// </summary>
    public partial class UCWebDisk : UserControl
    {
        public UCWebDisk()
        {
            InitializeComponent();
            if (WebDiskViewModel.DiskInstance == null) WebDiskViewModel.DiskInstance = new WebDiskViewModel();
            this.DataContext = WebDiskViewModel.DiskInstance;
        }
    }
}
