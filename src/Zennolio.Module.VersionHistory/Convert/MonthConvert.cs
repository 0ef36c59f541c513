/*
 * Renders a bound DateTime's month number followed by the 月 suffix, so March gives "3月"; null and
 * any value that fails the DateTime cast both yield "1月".
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace Zennolio.Module.VersionHistory.Convert
{
    public class MonthConvert : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (value != null)
                {
                    // The month has no zero padding, so December gives "12月" and January "1月".
                    return (((DateTime)value).Month).ToString() + "月";
                }
                else return "1月";
            }
            catch (Exception e)
            {
                return "1月";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }

}
