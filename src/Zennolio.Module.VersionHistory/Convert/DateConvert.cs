/*
 * Formats a bound DateTime as dotted year-month-day text, e.g. 5 March 2014 becomes "2014.03.05";
 * ConvertBack returns the input unchanged.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace Zennolio.Module.VersionHistory.Convert{
    public class DateConvert : IValueConverter {

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            try
            {
                return ((DateTime)value).ToString("yyyy.MM.dd");
            }
            catch (Exception e)
            {
                // Reached when value is null or not a boxed DateTime, since the cast then throws.
                return "XXXX.XX.XX";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            return value;
        }

    }

}
