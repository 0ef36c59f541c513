/*
 * Code-behind for the personal-center control; each instance gets its own PersonalCenterViewModel
 * as DataContext, which subscribes to events when constructed.
 */
using Zennolio.Common;
using Zennolio.Module.PersonalCenter.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Zennolio.Module.PersonalCenter.Views
{
    /// <summary>
    /// UCPersonalCenter.xaml 的交互逻辑
    /// </summary>
    public partial class UCPersonalCenter : UserControl
    {
        public UCPersonalCenter()
        {
            InitializeComponent();
            this.DataContext = new PersonalCenterViewModel();
        }
    }
}
