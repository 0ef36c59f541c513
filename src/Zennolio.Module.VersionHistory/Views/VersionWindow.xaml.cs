using System.Windows;
using Zennolio.Module.VersionHistory.ViewModel;

namespace Zennolio.Module.VersionHistory.Views
{
    /// <summary>
    /// 版本历史 -- the releases and their dated entries; one set of converters per window, since
    /// YearConvert keeps the last year it labelled.
    /// </summary>
    public partial class VersionWindow : Window
    {
        public VersionWindow(VersionHistoryViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }
    }
}
