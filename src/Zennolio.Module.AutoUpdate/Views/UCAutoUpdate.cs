using System.Windows.Controls;
using Zennolio.Module.AutoUpdate.ViewModel;

namespace Zennolio.Module.AutoUpdate.Views
{
    /// <summary>
    /// 自动更新 -- an invisible view whose view model checks for updates after login and on the
    /// settings bar's request; the region keeps the view, and so the view model, alive.
    /// </summary>
    public class UCAutoUpdate : UserControl
    {
        public UCAutoUpdate()
        {
            DataContext = new AutoUpdateViewModel();
        }
    }
}
