/*
 * Formats a byte count as text with a B, KB, MB or GB suffix for WPF binding, using whole-number
 * division so results are truncated, and shows a dash for zero or negative sizes. The reverse
 * conversion hands the text back unchanged.
 */
using System;
using System.Windows.Data;

namespace Zennolio.Module.WebDisk.Convert
{
    /// <summary>
    /// 文件大小转换
    /// </summary>
    public class FileSizeConvert : IValueConverter
    {
        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value is parsed through its text, so non-numeric input throws.
            string picSize = FileSize(long.Parse(value.ToString()));
            return picSize;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }

        #endregion

        /// <summary>
        /// 文件大小的计算方法
        /// </summary>
        /// <param name="size">文件字节大小</param>
        /// <returns></returns>
        public static string FileSize(long size)
        {
            string rFileSize = "-";
            // Zero or negative sizes skip every branch and keep the dash.
            if (size > 0)
            {
                if (size >= 1024 && size < (1024 * 1000))
                {
                    // KB divides by 1000 although the range starts at 1024, so 2048 bytes give
                    // 2048 / 1000 = 2 and show "2 KB".
                    rFileSize = (size / 1000).ToString() + " KB";
                }
                else if (size < 1024)
                {
                    rFileSize = size.ToString() + " B";
                }
                else if (size >= (1024 * 1000) && size < (1024 * 1000 * 1000))
                {
                    // The divisor is 1,024,000, so 5,000,000 bytes give 4 and show "4 MB".
                    rFileSize = (size / (1024 * 1000)).ToString() + " MB";
                }
                else if (size >= (1024 * 1000 * 1000))
                {
                    // The divisor is 1,024,000,000, so 3,000,000,000 bytes show "2 GB".
                    rFileSize = (size / (1024000 * 1000)).ToString() + " GB";
                }
            }
            return rFileSize;
        }
    }
}
