/*
 * A binding converter that maps a boxed int to a bool: 1 gives true, while null or any other
 * number gives false. ConvertBack passes the value through unchanged.
 */
using System;
using System.Windows;
using System.Windows.Data;


namespace Zennolio.Module.WebDisk.Convert
{
    public class WebDiskFileThumbModelConvert : IValueConverter
    {


        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool isVisible = false;
            if (value != null)
            {
                // The value must be a boxed int for this cast to succeed.
                if ((int)value == 1)
                {
                    isVisible = true;
                }
            }

            return isVisible;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }

    }
}
