using System.Windows;
using Microsoft.Practices.Prism.Events;
using Zennolio.Common;
using Zennolio.Common.BaseClasses;
using Zennolio.Common.Model;

namespace Zennolio
{
    /// <summary>
    /// The main window: the login region first, the main view after LoginSuccessEvent, and the
    /// window events the modules publish, with the close and always-on-top settings applied.
    /// </summary>
    public partial class Shell : Window
    {
        public Shell(IEventAggregator eventAggregator)
        {
            InitializeComponent();
            eventAggregator.GetEvent<LoginSuccessEvent>().Subscribe(LoginSuccess);
            eventAggregator.GetEvent<RestartWindowEvent>().Subscribe(RestartWindow);
            eventAggregator.GetEvent<MinWindowEvent>().Subscribe(o => WindowState = WindowState.Minimized);
            // 最小化到任务栏 or 退出程序, as the settings window saved it.
            eventAggregator.GetEvent<CloseWindowEvent>().Subscribe(o =>
            {
                if (Setting("IsMinTaskbar"))
                    WindowState = WindowState.Minimized;
                else
                    Close();
            });
            // 总在最前: read when the shell is first activated and again when it is activated after
            // the settings window closes.
            Activated += (s, e) => Topmost = Setting("IsShowTop");
        }

        /// <summary>An appSettings switch: ModuleBase.ValidationRole reads any key as a Boolean, false when unset.</summary>
        private static bool Setting(string key)
        {
            return new ModuleBase().ValidationRole(key);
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
