/*
 * Sets up the experiment button view with its own ExperimentViewModel, built with the
 * parameterless constructor rather than being handed the control.
 */
using Zennolio.Module.Experiment.ViewModel;
using System.Windows.Controls;

namespace Zennolio.Module.Experiment.Views
{
    /// <summary>
    /// UCExperimentButton.xaml 的交互逻辑
    /// </summary>
    public partial class UCExperimentButton : UserControl
    {
        public UCExperimentButton()
        {
            InitializeComponent();
            this.DataContext = new ExperimentViewModel();
        }
    }
}
