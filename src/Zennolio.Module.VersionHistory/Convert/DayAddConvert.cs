/*
 * Turns a bound DateTime into its day of month plus one as an int, falling back to 1 when the
 * value can't be read as a DateTime.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace Zennolio.Module.VersionHistory.Convert
{
    public class DayAddConvert : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // No month rollover is done: the 5th gives 6, the 31st gives 32.
                return ((DateTime)value).Day + 1;
            }
            catch (Exception e)
            {
                return 1;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
