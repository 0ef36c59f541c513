/*
 * Code-behind for the toolbox control: it builds a ToolBoxViewModel around itself as its data
 * context, and publishes HideToolBoxEvent through that view model's event aggregator when the grid
 * is pressed.
 */
using System.Windows.Controls;
using System.Windows.Input;
using Zennolio.Common;
using Zennolio.Module.ToolBox.ViewModel;

namespace Zennolio.Module.ToolBox.Views
{
    /// <summary>
    /// UCToolBox.xaml 的逻辑交互
    /// </summary>
    public partial class UCToolBox : UserControl
    {
        private ToolBoxViewModel toolBoxVM;
        
        public UCToolBox()
        {
            InitializeComponent();

            toolBoxVM=new ToolBoxViewModel(this);
            DataContext = toolBoxVM;
        }

        private void gridDemo_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // The Preview event tunnels, so this runs before child controls handle the press; the
            // sender is the event payload.
            toolBoxVM.eventAggregator.GetEvent<HideToolBoxEvent>().Publish(sender);
        }
    }
}
