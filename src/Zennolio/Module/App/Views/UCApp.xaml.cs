using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using Zennolio.Module.App.ViewModel;

namespace Zennolio.Module.App.Views
{
    /// <summary>
    /// 应用桌面 -- the pages of installed app tiles, the page dots and the tile menu.
    /// </summary>
    public partial class UCApp : UserControl
    {
        public UCApp()
        {
            InitializeComponent();
            DataContext = new AppViewModel(this);
        }
    }

    /// <summary>
    /// The tile menu's image file name as the picture under this assembly's Image folder.
    /// </summary>
    public class MenuImageConvert : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return new BitmapImage(new Uri("pack://application:,,,/Zennolio;component/Image/" + value, UriKind.Absolute));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
