/*
 * A WPF binding converter that turns a bound file-type value into the image returned by
 * Utils.GetFileTypeImage64.
 */
using System;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using Zennolio.Module.WebDisk.Utils;


namespace Zennolio.Module.WebDisk.Convert
{
    public class FileTypeToImageConvert : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            BitmapImage source = Utils.Utils.GetFileTypeImage64(value);
            return source;
        }

        /// <summary>
        /// The image is returned as it is and never mapped back to a file type.
        /// </summary>
        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }
}
