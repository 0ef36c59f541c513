/*
 * Turns a byte array from a binding into a frozen BitmapImage; for a null value it decodes a
 * default header image loaded as a pack resource from the Zennolio.Module.Login assembly instead.
 * Both paths go through ByteArrayToBitmapImage, which returns null when decoding fails, so the
 * binding can receive null.
 */
using System;
using System.Windows.Data;

using System.Windows;
using System.Windows.Media.Imaging;
using System.IO;
using System.Windows.Resources;

namespace Zennolio.Module.WebDisk.Convert
{
    public class URLPhotoConvert : IValueConverter
    {
        #region IValueConverter Members
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            BitmapImage image = new BitmapImage();
            if (value != null)
            {
                // A value that is not byte[] throws InvalidCastException here.
                image = ByteArrayToBitmapImage((byte[])value);
            }
            else
            {
                Uri uri = new Uri("pack://application:,,,/Zennolio.Module.Login;component/Image/default_header.png", UriKind.Absolute);
                StreamResourceInfo resource = Application.GetResourceStream(uri);

                Stream stream = resource.Stream;
                //stream to byte
                byte[] imgByte = new byte[stream.Length];
                stream.Read(imgByte, 0, imgByte.Length);
                // The bytes are copied out first so the resource stream can be released before
                // decoding.
                stream.Dispose();
                image = ByteArrayToBitmapImage(imgByte);
            }
            return image;
        }

        /// <summary>  
        /// IValueConverter convert back method  
        /// </summary>  
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
        #endregion
        public static BitmapImage ByteArrayToBitmapImage(byte[] byteArray)
        {
            BitmapImage objBitmapImage = null;

            try
            {
                objBitmapImage = new BitmapImage();
                objBitmapImage.BeginInit();
                // OnLoad decodes the whole image during EndInit, so the MemoryStream is not needed
                // afterwards.
                objBitmapImage.CacheOption = BitmapCacheOption.OnLoad;//将图像缓存于内存 解决 这个类将占用文件句柄 直到应用程序关闭  
                objBitmapImage.StreamSource = new MemoryStream(byteArray);
                objBitmapImage.EndInit();
                objBitmapImage.Freeze();//使BitmapImage可以跨线程使用

            }
            catch
            {
                // Any failure, including invalid image bytes or a null array rejected by
                // MemoryStream, is swallowed and reported as null.
                objBitmapImage = null;
            }

            return objBitmapImage;
        }
    }  
    
}
