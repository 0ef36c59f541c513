using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Practices.Prism.Commands;
using Zennolio.Common;
using Zennolio.Common.BaseClasses;

namespace Zennolio.Module.ToolBox.ViewModel
{
    /// <summary>
    /// 工具箱 -- the button's command publishes ShowToolBoxEvent; the panel's view model shows and
    /// hides the panel in the shell's UCToolBoxRegion, as the experiment panel does.
    /// </summary>
    public class ToolBoxViewModel : ViewModelBase<object>
    {
        private readonly UserControl ucToolBox;
        private double borderHeight;

        /// <summary>For the toolbox button.</summary>
        public ToolBoxViewModel()
        {
        }

        /// <summary>For the toolbox panel.</summary>
        public ToolBoxViewModel(UserControl userControl)
        {
            ucToolBox = userControl;
            EventSubscribe();
        }

        protected override void EventSubscribe()
        {
            eventAggregator.GetEvent<ShowToolBoxEvent>().Subscribe(obj => Application.Current.Dispatcher.BeginInvoke(new Action(() => Show(true))));
            eventAggregator.GetEvent<HideToolBoxEvent>().Subscribe(obj => Application.Current.Dispatcher.BeginInvoke(new Action(() => Show(false))));
            base.EventSubscribe();
        }

        /// <summary>
        /// 打开工具箱
        /// </summary>
        public ICommand OpenToolBoxCommand
        {
            get
            {
                return new DelegateCommand<FrameworkElement>(element => eventAggregator.GetEvent<ShowToolBoxEvent>().Publish(element));
            }
        }

        /// <summary>The region shows at once and the panel slides open, or slides shut and the region hides.</summary>
        private void Show(bool show)
        {
            ContentControl region = Window.GetWindow(ucToolBox).FindName("UCToolBoxRegion") as ContentControl;
            Border border = ucToolBox.FindName("border") as Border;
            if (show)
            {
                region.Visibility = Visibility.Visible;
                if (borderHeight <= 0)
                    borderHeight = border.ActualHeight;
            }
            DoubleAnimation animation = new DoubleAnimation(show ? 0 : borderHeight, show ? borderHeight : 0, new Duration(TimeSpan.FromSeconds(0.3)));
            if (!show)
                animation.Completed += (s, e) => region.Visibility = Visibility.Hidden;
            border.BeginAnimation(FrameworkElement.HeightProperty, animation);
        }
    }
}
