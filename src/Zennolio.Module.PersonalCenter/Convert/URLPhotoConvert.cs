using System;
using System.IO;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace Zennolio.Module.PersonalCenter.Convert
{
    /// <summary>
    /// Converts profile-photo bytes bound from the view into an image; a null value yields the
    /// default header picture from the Zennolio.Module.Login assembly.
    /// </summary>
    public class URLPhotoConvert : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            BitmapImage bitmapImage;
            if (value != null)
            {
                // Any non-null value that is not a byte array throws InvalidCastException here.
                byte[] values = (byte[])value;
                bitmapImage = ByteArrayToBitmapImage(values);
            }
            else
            {
                // The default picture lives in Zennolio.Module.Login, so that assembly must be
                // loaded for this pack URI to resolve.
                Uri defaultUri = new Uri(@"pack://application:,,,/" + "Zennolio.Module.Login" + ";component/" + @"Image/default_header.png", UriKind.Absolute);
                System.Windows.Resources.StreamResourceInfo resource = System.Windows.Application.GetResourceStream(defaultUri);
                Stream stream = resource.Stream;
                byte[] defaultBytes = new byte[stream.Length];
                // A single Read call is trusted to fill the whole buffer; the stream length sizes
                // it.
                stream.Read(defaultBytes, 0, defaultBytes.Length);
                stream.Dispose();
                bitmapImage = ByteArrayToBitmapImage(defaultBytes);
            }

            return bitmapImage;
        }

        /// <summary>
        /// Returns the image unchanged; nothing is turned back into bytes.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }

        /// <summary>
        /// Returns null instead of throwing when the bytes are not a decodable image.
        /// </summary>
        public static BitmapImage ByteArrayToBitmapImage(byte[] byteArray)
        {
            BitmapImage image = null;
            try
            {
                image = new BitmapImage();
                image.BeginInit();
                // OnLoad decodes during EndInit, so the memory stream is no longer needed
                // afterwards and Freeze can succeed.
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = new MemoryStream(byteArray);
                image.EndInit();
                // Freezing lets the image be shared across threads.
                image.Freeze();
            }
            catch
            {
                image = null;
            }
            return image;
        }
    }
}
