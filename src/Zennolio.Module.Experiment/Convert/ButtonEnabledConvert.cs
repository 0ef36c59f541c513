/*
 * Turns a Visibility into a bool for a binding: Collapsed or Hidden gives true, while Visible or
 * null gives false. ConvertBack hands the value back unchanged.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Zennolio.Module.Experiment.Convert
{
    public class ButtonEnabledConvert : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool b = false;
            if (null != value)
            {
                // A boxed value of any other type makes this unboxing cast throw
                // InvalidCastException.
                Visibility obj = (Visibility)value;
                if (obj != Visibility.Visible)
                {
                    b = true;
                }
            }
            return b;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }
}
