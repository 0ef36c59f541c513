/*
 * A binding converter that shows an element only for files that are not images. IsImage takes the
 * text after the last dot of the bound value. It looks that text up in the shared extension table
 * Utils.ExtDataSource, which is loaded on first use, and treats an entry with Code 2 as an image.
 * Convert maps the result to Collapsed for images and Visible for everything else.
 */
using Zennolio.Module.WebDisk.Utils;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Zennolio.Module.WebDisk.Convert
{
    public class OthorTypeFileVisibilityConvert : IValueConverter
    {
        public static bool IsImage(object value)
        {
            bool isImage = false;
            if (value != null)
            {
                if (Utils.Utils.ExtDataSource == null)
                {
                    Utils.Utils.ExtDataSource = Utils.Utils.GetExtDataSource();
                }

                // For "photo.jpg" this yields "jpg"; a value with no dot is used whole.
                var extName = value.ToString().Split('.').Last();
                if (Utils.Utils.ExtDataSource.Where(a => a.Names.Contains(extName)).Count() > 0)
                {
                    var Code = Utils.Utils.ExtDataSource.Where(a => a.Names.Contains(extName)).First().Code;
                    switch (Code)
                    {
                        // Every other Code, and an extension found in no entry, leaves isImage
                        // false.
                        case 2:
                            isImage = true;
                            break;
                        default:
                            break;
                    }
                }


            }
            return isImage;
        }
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Visibility visibility = Visibility.Collapsed;
            try
            {
                if (!IsImage(value))
                {
                    visibility = Visibility.Visible;
                }


            }
            catch (Exception ex)
            {

                throw new Exception(ex.Message);
            }
            return visibility;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }
}
