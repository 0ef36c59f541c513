using System.Windows;
using Microsoft.Practices.Prism.Events;
using Zennolio.Common;
using Zennolio.Common.Model;

namespace Zennolio
{
    /// <summary>
    /// The main window: the login region first, the main view after LoginSuccessEvent, and the
    /// window events the modules publish.
    /// </summary>
    public partial class Shell : Window
    {
        public Shell(IEventAggregator eventAggregator)
        {
            InitializeComponent();
            eventAggregator.GetEvent<LoginSuccessEvent>().Subscribe(LoginSuccess);
            eventAggregator.GetEvent<RestartWindowEvent>().Subscribe(RestartWindow);
            eventAggregator.GetEvent<MinWindowEvent>().Subscribe(o => WindowState = WindowState.Minimized);
            eventAggregator.GetEvent<CloseWindowEvent>().Subscribe(o => Close());
        }

        private void LoginSuccess(HQ_User user)
        {
            UCLoginRegion.Visibility = Visibility.Collapsed;
            gridMain.Visibility = Visibility.Visible;
        }

        private void RestartWindow(object user)
        {
            gridMain.Visibility = Visibility.Collapsed;
            UCNewbieGuideRegion.Visibility = Visibility.Hidden;
            UCLoginRegion.Visibility = Visibility.Visible;
        }
    }
}
