/*
 * Turns the top bar's clicks into events on the shared aggregator, each published with a null
 * payload, and leaves the handling to the subscribers. Shell handles the minimise and close
 * events. This control also handles the settings event itself by opening SystemSetting as a modal
 * window.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Events;
using Zennolio.Common;
using Zennolio.Common.Custom;

namespace Zennolio.Module.Setting.Views
{
    /// <summary>
    /// 设置栏 -- the top bar: its menu publishes the update check, the version history and the
    /// settings window; its buttons minimise and close the shell.
    /// </summary>
    public partial class UCSetting : UserControl
    {
        private readonly IEventAggregator eventAggregator;

        public UCSetting(IEventAggregator eventAggregator)
        {
            InitializeComponent();
            this.eventAggregator = eventAggregator;
            // ShowDialog blocks until the settings window closes. When the shell is activated
            // again afterwards, it rereads IsShowTop.
            eventAggregator.GetEvent<ShowSettingWindowEvent>().Subscribe(o => new SystemSetting().ShowDialog());
        }

        private void CheckUpdate_Click(object sender, RoutedEventArgs e)
        {
            eventAggregator.GetEvent<CheckUpdateEvent>().Publish(null);
        }

        private void VersionHistory_Click(object sender, RoutedEventArgs e)
        {
            eventAggregator.GetEvent<ShowVersionHistoryEvent>().Publish(null);
        }

        private void Setting_Click(object sender, RoutedEventArgs e)
        {
            // The settings window opens through the event, not directly. Any other publisher of
            // ShowSettingWindowEvent therefore gets the same window.
            eventAggregator.GetEvent<ShowSettingWindowEvent>().Publish(null);
        }

        private void Min_Click(object sender, RoutedEventArgs e)
        {
            eventAggregator.GetEvent<MinWindowEvent>().Publish(null);
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            // Whether this minimises or closes the shell is decided by Shell from the IsMinTaskbar
            // switch.
            eventAggregator.GetEvent<CloseWindowEvent>().Publish(null);
        }
    }
}
