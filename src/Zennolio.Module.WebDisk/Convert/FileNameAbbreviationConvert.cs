/*
 * Shortens file names for display in WPF bindings. Strings whose byte count under Encoding.Default
 * exceeds 16 are cut and end with "...", shorter ones pass through, and null or empty input yields
 * an empty string. ChineseCharacterCount picks between cut lengths, and binding back returns the
 * value unchanged.
 */
using System;
using System.Text;
using System.Windows.Data;
using Zennolio.Module.WebDisk.ViewModel;

namespace Zennolio.Module.WebDisk.Convert
{
    public class FileNameAbbreviationConvert : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// Counts UTF-16 code units above 127, so any non-ASCII character counts, not only Chinese;
        /// a null string throws NullReferenceException.
        /// </summary>
        public static int ChineseCharacterCount(string value)
        {
            int count = 0;
            for (int i = 0; i < value.Length; i++)
            {
                if (value[i] > 127)
                    count++;
            }
            return count;
        }


        /// <summary>
        /// 转换为文件名缩写
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string name = "";

            // The cast throws InvalidCastException for a non-string value; null passes the cast
            // and yields "".
            if (!string.IsNullOrEmpty((string)value))
            {
                int length = System.Text.Encoding.Default.GetByteCount((string)value);
                if (length > 16)
                {
                    // True when the text averages under two bytes per character; e.g. a
                    // 20-character ASCII name is 20 bytes and 40 > 20, so it becomes its first 8
                    // characters plus "...".
                    if ((((string)value).Length) * 2 > length)
                    {
                        name = ((string)value).Substring(0, 8);
                    }
                    else
                    {
                        if (ChineseCharacterCount((string)value) > 0)
                        {
                            // Here the bytes are at least twice the character count and some
                            // character is non-ASCII, so only the last four characters are
                            // dropped.
                            name = ((string)value).Substring(0, ((string)value).Length - 4);
                        }
                        else
                        {
                            name = ((string)value).Substring(0, 15);
                        }
                    }
                    name += "...";
                }
                else
                {
                    name = (string)value;
                }
            }

            return name;
        }

        /// <summary>
        /// IValueConverter convert back method  
        /// </summary>  
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }
}
