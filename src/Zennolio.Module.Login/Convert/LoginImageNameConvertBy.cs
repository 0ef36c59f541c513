/*
 * A WPF binding converter that ignores the bound value and always returns one fixed image packed
 * in the module's resources; a separate helper copies a whole stream into bytes.
 */
using System;
using System.IO;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace Zennolio.Module.Login.Convert
{
    public class LoginImageNameConvertBy : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
                                 System.Globalization.CultureInfo culture)
        {
            //获取文件路径及文件名
            Uri imagepath = new Uri("pack://application:,,,/Zennolio.Module.Login;component/Image/login_submit.png", UriKind.Absolute);
            BitmapImage BI = new BitmapImage(imagepath);
            BI.CacheOption = BitmapCacheOption.OnLoad;//这一句结合下面的一句代码必须使用绝对路径图片不能被锁定
            // Freezing makes the bitmap read-only, so one instance can be shared across threads
            // and bindings.
            BI.Freeze();
            return BI;

        }
        public byte[] StreamToBytes(Stream stream)
        {
            // Requires a seekable stream whose Length is known; the buffer holds the entire
            // content, not just what follows the current position.
            byte[] bytes = new byte[stream.Length];
            // The whole stream from its start, however many reads that takes.
            stream.Seek(0, SeekOrigin.Begin);
            stream.ReadExactly(bytes, 0, bytes.Length);

            // 设置当前流的位置为流的开始 
            stream.Seek(0, SeekOrigin.Begin);
            return bytes;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The reverse direction passes the value back untouched.
            return value;
        }

    }
}
