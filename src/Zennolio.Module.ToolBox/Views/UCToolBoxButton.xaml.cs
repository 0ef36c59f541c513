/*
 * WPF toolbox button control that loads its XAML layout, then binds itself to a new toolbox view
 * model.
 */
using System.Windows.Controls;
using Zennolio.Module.ToolBox.ViewModel;

namespace Zennolio.Module.ToolBox.Views {
	/// <summary>
    /// UCToolBoxButton.xaml 的交互逻辑
    /// </summary>
    public partial class UCToolBoxButton : UserControl {
        public UCToolBoxButton() {
            InitializeComponent();
            // Each instance creates its own view model, so none is shared between buttons.
            this.DataContext = new ToolBoxViewModel();
        }
    }
}
