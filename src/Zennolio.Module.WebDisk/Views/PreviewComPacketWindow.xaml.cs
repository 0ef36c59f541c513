using System.Windows;
using Zennolio.Common.Model;
using Zennolio.Module.WebDisk.ViewModel;

namespace Zennolio.Module.WebDisk.Views
{
    /// <summary>
    /// 压缩包预览 -- the tree of a zip or rar from the web disk, and its file count
    /// </summary>
    public partial class PreviewComPacketWindow : Window
    {
        private readonly PreviewComPacketViewModel viewModel = new PreviewComPacketViewModel();

        public PreviewComPacketWindow(HQ_WebDiskFile file)
        {
            InitializeComponent();
            DataContext = viewModel;
            viewModel.InitCommand.Execute(file);
            viewModel.CacheCommand.Execute(file);
        }

        private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (e.NewValue is PropertyNodeItem)
                viewModel.SelectChangedCommand.Execute(e.NewValue);
        }
    }
}
