/*
 * Maps a boolean binding value to a progress bar's visibility, where true hides the bar and false
 * shows it. Only one-way binding is supported.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace Zennolio.Module.WebDisk.Convert
{
    /// <summary>
    /// 进度条可见性
    /// </summary>
    public class VisibilityConvert : IValueConverter
    {

        #region IValueConverter 成员

        //2012-12-17添加并设置类型为Hidden，原因：当为Collapsed时进度条前一状态固定为：维持
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null or non-boolean value makes this cast throw.
            if ((bool)value)
            {
                // Hidden keeps the element's layout space, unlike Collapsed.
                return Visibility.Hidden;
            }
            else
            {
                return Visibility.Visible;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
