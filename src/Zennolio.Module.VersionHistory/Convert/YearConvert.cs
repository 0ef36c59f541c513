/*
 * Labels a VersionHistoryModel's year with 年 only when it differs from the year seen on the
 * previous call, so two consecutive 2014 items give "2014年" and then "". The output therefore
 * depends on the order of calls.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace Zennolio.Module.VersionHistory.Convert
{
    public class YearConvert : IValueConverter
    {
        /// <summary>
        /// Last labelled year, shared by all bindings that use this instance; 0 matches no DateTime
        /// year, so the first call always produces a label.
        /// </summary>
        private int year = 0;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (value != null)
                {
                    // A value that is not a VersionHistoryModel yields null here and throws, which
                    // lands in the catch.
                    int intNewValue = (value as VersionHistoryModel).VersionDate.Year;
                    if (intNewValue != year)
                    {
                        year = intNewValue;
                        return intNewValue.ToString() + "年";
                    }
                    else
                        return "";
                }
                else return "2014年";
            }
            catch (Exception e)
            {
                return "2014年";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
