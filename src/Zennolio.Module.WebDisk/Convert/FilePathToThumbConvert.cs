/*
 * Turns a file path or URL bound in WPF into a BitmapImage thumbnail. Convert fetches the bytes
 * one of two ways: through a SOAP web-disk client (GetImageStream, OpenClient, GetUriByKey), or by
 * downloading directly when the value contains a fixed host name. Either way the bytes are decoded
 * into a fully loaded image, and any failure shows a packaged unknown-type icon instead. IsImage
 * sorts a name by extension using a static table that is built on first use. CacheFile copies an
 * http file into a download folder named in appSettings and reuses a copy already there.
 */
namespace Zennolio.Module.WebDisk.Convert
{
    using Zennolio.Module.WebDisk.Utils;
    using Zennolio.Module.WebDisk.UtilsWebDiskService;
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.ServiceModel;
    using System.Windows.Data;
    using System.Windows.Media.Imaging;

    public class FilePathToThumbConvert : IValueConverter
    {
        /// <summary>
        /// Shared by all instances and left null until IsImage first needs it, which then fills it
        /// from GetExtDataSource.
        /// </summary>
        public static List<Ext> ExtDataSource;

        /// <summary>
        /// Each group joins its extensions with the ideographic comma '、', and IsImage splits on
        /// that same character; the codes run from 2 to 14, and only code 2 is tested here.
        /// </summary>
        public static List<Ext> GetExtDataSource()
        {
            string strImage = "jpg、jpeg、png、gif、bmp、tiff、psd、ai、cdr";
            string strTxt = "txt、chm";
            string strRar = "rar、zip、iso、7z、cab、jar、tar、ace、uue、dmg";
            string strMusic = "mp3、wma、wav、ogg、acc、ape、mid、midi、m4a、aac、flac";
            string strVideo = "rm、rmvb、avi、asf、mp4、mkv、mov、mod、mpe、3gp、wmv、wmf、mpg、mpeg、dat、f4a";
            string strWord = "doc、docx";
            string strExcel = "xls、xlsx";
            string strPPT = "ppt、pptx";
            string strWPS = "wps、dps、et";
            string strSWF = "swf、flv、fla";
            string strIPA = "ipa";
            string strAPK = "apk";
            string strExe = "exe、msi、bat";
            return new List<Ext>
            {
                new Ext{ Code = 2, Names=strImage }, new Ext{ Code = 3, Names=strTxt }, new Ext{ Code = 4, Names=strRar }, new Ext{ Code = 5, Names=strMusic },
                new Ext{ Code = 6, Names=strVideo }, new Ext{ Code = 7, Names=strWord }, new Ext{ Code = 8, Names=strExcel }, new Ext{ Code = 9, Names=strPPT },
                new Ext{ Code = 10, Names=strWPS }, new Ext{ Code = 11, Names=strSWF }, new Ext{ Code = 12, Names=strIPA }, new Ext{ Code = 13, Names=strAPK },
                new Ext{ Code = 14, Names=strExe }
            };
        }

        /// <summary>
        /// Returns true only when the extension falls in the group with Code 2. For "dir/photo.PNG"
        /// the extension is "PNG", which matches group 2, so the result is true. "notes.txt" falls
        /// in group 3 and gives false, and null gives false.
        /// </summary>
        public static bool IsImage(object value)
        {
            bool flag = false;
            if (value != null)
            {
                if (ExtDataSource == null)
                {
                    ExtDataSource = GetExtDataSource();
                }
                // Text after the last '.'; a value with no dot is taken whole as its own
                // extension.
                string extName = value.ToString().Split(new char[] { '.' }).Last<string>();
                // The extension must equal one of a group's names, in any case: "JPG" is an
                // image, "pg" is not. The first group in list order wins.
                if (ExtDataSource.Where<Ext>(a => a.Names.Split('、').Contains(extName, StringComparer.OrdinalIgnoreCase)).Count<Ext>() > 0)
                {
                    // Repeats the same filter, and First cannot fail because the Count check above
                    // found at least one match.
                    switch (ExtDataSource.Where<Ext>(a => a.Names.Split('、').Contains(extName, StringComparer.OrdinalIgnoreCase)).First<Ext>().Code)
                    {
                        case 2:
                            flag = true;
                            break;
                    }
                }
            }
            return flag;
        }

        /// <summary>
        /// A null value yields an empty BitmapImage rather than the placeholder icon.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            BitmapImage image = new BitmapImage();
            try
            {
                if (value != null)
                {
                    try
                    {
                        byte[] bytes;
                        // Values without the fixed host name go through the web service, and the
                        // rest are downloaded directly from the URL.
                        if (!value.ToString().Contains("pan.zennolio.example"))
                        {
                            bytes = this.GetImageStream(value.ToString());
                            using (MemoryStream ms = new MemoryStream(bytes))
                            {
                                image = new BitmapImage();
                                image.BeginInit();
                                // OnLoad makes EndInit read all the data at once, so the stream
                                // can be disposed when the using block ends and the image still
                                // renders.
                                image.CacheOption = BitmapCacheOption.OnLoad;
                                image.StreamSource = ms;
                                image.EndInit();
                            }
                        }
                        else
                        {
                            WebClient wc = new WebClient();
                            bytes = wc.DownloadData(new Uri(value.ToString()));
                            using (MemoryStream ms = new MemoryStream(bytes))
                            {
                                image = new BitmapImage();
                                image.BeginInit();
                                image.CacheOption = BitmapCacheOption.OnLoad;
                                image.StreamSource = ms;
                                image.EndInit();
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Any failure while fetching or decoding is swallowed here, and the
                        // unknown-type icon from the module's resources is shown instead.
                        image = new BitmapImage(new Uri("pack://application:,,,/Zennolio.Module.WebDisk;component/Image/FileType/ext_unknow.png", UriKind.RelativeOrAbsolute));
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return image;
        }

        /// <summary>
        /// Strips a fixed server prefix so the service receives the remaining relative path. The
        /// client is closed on success and aborted before rethrowing on failure, so its channel is
        /// not left open.
        /// </summary>
        public byte[] GetImageStream(string filePath)
        {
            byte[] result = null;
            WebSerWebDiskSoapClient client = this.OpenClient();
            try
            {
                result = client.GetFDFSByte(filePath.Replace("http://10.5.58.2:8080/group1/", ""));
                client.Close();
            }
            catch (Exception)
            {
                client.Abort();
                throw;
            }
            return result;
        }

        private WebSerWebDiskSoapClient OpenClient()
        {
            BasicHttpBinding myBinding = new BasicHttpBinding();
            // Raises the message and buffer limits to Int32.MaxValue so large image payloads are
            // not rejected by the binding's default size limits.
            myBinding.MaxReceivedMessageSize = 0x7fffffffL;
            myBinding.MaxBufferPoolSize = 0x7fffffffL;
            myBinding.MaxBufferSize = 0x7fffffff;
            // The endpoint address comes from the appSettings key "WebDiskServiceAddress".
            EndpointAddress endpoint = new EndpointAddress(this.GetUriByKey("WebDiskServiceAddress"));
            return new WebSerWebDiskSoapClient(myBinding, endpoint);
        }

        /// <summary>
        /// Reads appSettings from the executable's configuration file. Any exception, including the
        /// one a missing key causes when .Value is read on null, returns an empty string.
        /// </summary>
        public string GetUriByKey(string key)
        {
            try
            {
                Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                AppSettingsSection section = (AppSettingsSection)config.GetSection("appSettings");
                return section.Settings[key].Value;
            }
            catch (Exception)
            {
                return "";
            }
        }

        public string CacheFile(string filePath)
        {
            string locaFilePath = string.Empty;
            try
            {
                string fileName = filePath.Split(new char[] { '/' }).Last<string>();
                if (!File.Exists(this.GetFileDownloadPath() + @"\" + fileName))
                {
                    WebClient client = new WebClient();
                    if (filePath.Contains("http://"))
                    {
                        client.DownloadFile(filePath, this.GetFileDownloadPath() + @"\" + fileName);
                        locaFilePath = this.GetFileDownloadPath() + @"\" + fileName;
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    locaFilePath = this.GetFileDownloadPath() + @"\" + fileName;
                }
            }
            catch (Exception)
            {
                return null;
            }
            return locaFilePath;
        }

        /// <summary>
        /// Hands the value back unchanged; nothing is converted in this direction.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }

        /// <summary>
        /// The folder comes from the appSettings key "FileDownloadPath"; it is empty when that
        /// setting cannot be read.
        /// </summary>
        public string GetFileDownloadPath()
        {
            return this.GetUriByKey("FileDownloadPath");
        }
    }
}
