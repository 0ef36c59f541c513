/*
 * Hosts the experiment view and builds an ExperimentViewModel that is given this control and
 * becomes its DataContext. A mouse press routed through the demo grid publishes
 * HideExperimentEvent with the sender.
 */
using Microsoft.Practices.Prism.Events;
using Zennolio.Common;
using Zennolio.Module.Experiment.ViewModel;
using System.Windows.Controls;
using System.Windows.Input;

namespace Zennolio.Module.Experiment.Views
{
    /// <summary>
    /// UCExperiment.xaml 的交互逻辑
    /// </summary>
    public partial class UCExperiment : UserControl
    {
        ExperimentViewModel experimentVM = null;

        public UCExperiment()
        {
            InitializeComponent();
            experimentVM = new ExperimentViewModel(this);
            this.DataContext = experimentVM;
        }

        /// <summary>
        /// 鼠标单击关闭实验
        /// </summary>
        private void gridDemo_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // This depends on the view model made in the constructor exposing its event
            // aggregator.
            experimentVM.eventAggregator.GetEvent<HideExperimentEvent>().Publish(sender);
        }
    }
}
