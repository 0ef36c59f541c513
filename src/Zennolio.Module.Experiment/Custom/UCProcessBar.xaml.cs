/*
 * Defines a progress bar user control whose progress is an int dependency property. The property
 * defaults to 0 and binds two-way by default, so a bound source gets updates when the control
 * changes it.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zennolio.Module.Experiment.Custom
{
    /// <summary>
    /// UCProcessBar.xaml 的交互逻辑
    /// </summary>
    public partial class UCProcessBar : UserControl
    {
        /// <summary>
        /// 进度条进度
        /// </summary>
        public int ProcessValue
        {
            get { return (int)GetValue(ProcessValueProperty); }
            set { SetValue(ProcessValueProperty, value); }
        }

        /// <summary>
        /// 进度条依赖属性
        /// </summary>
        public static DependencyProperty ProcessValueProperty = DependencyProperty.Register(
          "ProcessValue", typeof(int), typeof(UCProcessBar),
          new FrameworkPropertyMetadata(0,
              System.Windows.FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public UCProcessBar()
        {
            InitializeComponent();
            // Making the control its own DataContext lets its XAML bind straight to ProcessValue.
            // Bindings placed on this control that expect an inherited DataContext will resolve
            // against the control instead.
            this.DataContext = this;
        }
    }
}
