using System;
using System.Windows;
using System.Windows.Data;


namespace Zennolio.Module.WebDisk.Convert
{
    public class WebDiskFileThumbModelConvert : IValueConverter
    {


        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool isVisibe = false;
            if (value != null)
            {
                if ((int)value == 1)
                {
                    isVisibe = true;
                }
            }

            return isVisibe;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }

    }
}
