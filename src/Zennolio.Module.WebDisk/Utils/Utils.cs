/*
 * Maps file names to file-type icons, formats byte counts for display, moves image data between
 * URLs, resources, byte arrays and WPF bitmaps, and reads and writes appSettings in the
 * executable's configuration file. The two icon lookups share a lazily built table of extension
 * groups, each holding a numeric code and one joined string of extensions, and they choose a pack
 * URI by that code. Fetching stored image bytes goes through OpenClient, which builds a SOAP
 * client for the endpoint that GetUriByKey reads from configuration. Choosing a download folder
 * queries WMI for fixed drives, creates the folder on the drive with the most free space and saves
 * its path under FileDownloadPath through ChangeConfiguration. Most helpers catch failures and
 * return null, an empty string or a blank image instead of throwing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Management;
using System.Net;
using System.Text;
using System.Windows;
using System.Windows.Media.Imaging;
using Zennolio.Common.Custom;
using Zennolio.Module.WebDisk.UtilsWebDiskService;

namespace Zennolio.Module.WebDisk.Utils
{
    /// <summary>
    /// Mixes static helpers with instance members; GetImageStream, OpenClient, GetUriByKey and both
    /// SetFileDownloadPath overloads need an instance, which the empty constructor provides.
    /// </summary>
    public class Utils
    {
        /// <summary>
        /// Each extension group is one string whose items are separated by the ideographic comma
        /// "、". Lookups search this joined text rather than the split items. The folder group is
        /// empty, so it can only match an empty extension.
        /// </summary>
        public static  readonly StringBuilder ext_Folder  = new StringBuilder("");
        public static readonly StringBuilder ext_image = new StringBuilder("jpg、jpeg、png、gif、bmp、tiff、psd、ai、cdr、isf");
        public static readonly StringBuilder ext_text  = new StringBuilder("txt、chm");
        public static readonly StringBuilder ext_rar = new StringBuilder("rar、zip、iso、7z、cab、jar、tar、ace、uue、dmg");
        public static readonly StringBuilder ext_audio = new StringBuilder("mp3、wma、wav、ogg、acc、ape、mid、midi、m4a、aac、flac");
        public static readonly StringBuilder ext_vedio = new StringBuilder("rm、rmvb、avi、asf、mp4、mkv、mov、mod、mpe、3gp、wmv、wmf、mpg、mpeg、dat、f4a、flv");
        public static readonly StringBuilder ext_word = new StringBuilder("doc、docx");
        public static readonly StringBuilder ext_xls = new StringBuilder("xls、xlsx");
        public static readonly StringBuilder ext_ppt = new StringBuilder("ppt、pptx");
        public static readonly StringBuilder ext_wps = new StringBuilder("wps、dps、et");
        public static readonly StringBuilder ext_flash = new StringBuilder("swf、flv、fla");
        public static readonly StringBuilder ext_ipa = new StringBuilder("ipa");
        public static readonly StringBuilder ext_apk = new StringBuilder("apk");
        public static readonly StringBuilder ext_exe = new StringBuilder("exe、msi、bat");

        public  Utils()
        {
        }
        /// <summary>
        /// Filled on the first icon lookup from GetExtDataSource and kept until something sets it
        /// back to null, so later edits to the builders above do not reach lookups.
        /// </summary>
        public static List<Ext> ExtDataSource;

        /// <summary>
        /// Builds a fresh list on every call from the builders' current text. Codes 1 to 14 here
        /// must match the case labels in both icon methods. Order matters because lookups take the
        /// first group whose text contains the extension: "flv" is in both the video group (6) and
        /// the flash group (11), and it resolves to 6.
        /// </summary>
        public static List<Ext> GetExtDataSource()
        {
            List<Ext> result = new List<Ext>() { 
                new Ext(){Code =1,Names=ext_Folder.ToString()},
                new Ext(){Code =2,Names=ext_image.ToString()},
                 new Ext(){Code =3,Names=ext_text.ToString()},
                 new Ext(){Code =4,Names=ext_rar.ToString()},
                 new Ext(){Code =5,Names=ext_audio.ToString()},
                 new Ext(){Code =6,Names=ext_vedio.ToString()},
                  new Ext(){Code =7,Names=ext_word.ToString()},
                   new Ext(){Code =8,Names=ext_xls.ToString()},
                    new Ext(){Code =9,Names=ext_ppt.ToString()},
                     new Ext(){Code =10,Names=ext_wps.ToString()},
                       new Ext(){Code =11,Names=ext_flash.ToString()},
                       new Ext(){Code =12,Names=ext_ipa.ToString()},
                       new Ext(){Code =13,Names=ext_apk.ToString()},
                       new Ext(){Code =14,Names=ext_exe.ToString()}
            };
            return result;
        }
        /// <summary>
        /// Returns the 24px gif icon for a file name. A null value returns an empty BitmapImage
        /// that has no source.
        /// </summary>
        public static BitmapImage GetFileTypeImage24(object value)
        {
            BitmapImage result = new BitmapImage();
            if (value != null)
            {
                if (ExtDataSource == null)
                {
                    ExtDataSource = GetExtDataSource();
                }
                //文件扩展名
                string extName = value.ToString().Split('.').Last();
                // The extension is the text after the last dot, or the whole string when there is
                // no dot, so "a.b.JPG" gives "JPG". Matching is a case-sensitive substring test
                // against each group's text, so "JPG" matches nothing and gets the unknown icon,
                // while a fragment such as "pe" matches inside "jpeg" in the image group. A value
                // ending in a dot gives an empty extension, which every group contains, so the
                // folder group (code 1) wins.
                if (ExtDataSource.Where(a => a.Names.Contains(extName)).Count() > 0)
                {
                    // Runs the same filter again to read the first match's code. Every code in the
                    // table has a case below, so the empty initial image is always replaced on
                    // this path.
                    switch (ExtDataSource.Where(a => a.Names.Contains(extName)).First().Code)
                    {
                        case 1:
                            result = new BitmapImage(new Uri("pack://application:,,,/Zennolio.Module.WebDisk;component/Image/FileType/ext_folder_24px.gif", UriKind.RelativeOrAbsolute));
                            break;
                        case 2:
                            result = new BitmapImage(new Uri("pack://application:,,,/Zennolio.Module.WebDisk;component/Image/FileType/ext_image_24px.gif", UriKind.RelativeOrAbsolute));
                            break;
                        case 3:
                            result = new BitmapImage(new Uri("pack://application:,,,/Zennolio.Module.WebDisk;component/Image/FileType/ext_text_24px.gif", UriKind.RelativeOrAbsolute));
                            break;
                        case 4:
                            result = new BitmapImage(new Uri("pack://application:,,,/Zennolio.Module.WebDisk;component/Image/FileType/ext_rar_24px.gif", UriKind.RelativeOrAbsolute));
                            break;
                        case 5:
                            result = new BitmapImage(new Uri("pack://application:,,,/Zennolio.Module.WebDisk;component/Image/FileType/ext_audio_24px.gif", UriKind.RelativeOrAbsolute));
                            break;
                        case 6:
                            result = new BitmapImage(new Uri("pack://application:,,,/Zennolio.Module.WebDisk;component/Image/FileType/ext_vedio_24px.gif", UriKind.RelativeOrAbsolute));
                            break;
                        case 7:
                            result = new BitmapImage(new Uri("pack://application:,,,/Zennolio.Module.WebDisk;component/Image/FileType/ext_word_24px.gif", UriKind.RelativeOrAbsolute));
                            break;
                        case 8:
                            result = new BitmapImage(new Uri("pack://application:,,,/Zennolio.Module.WebDisk;component/Image/FileType/ext_xls_24px.gif", UriKind.RelativeOrAbsolute));
                            break;
                        case 9:
                            result = new BitmapImage(new Uri("pack://application:,,,/Zennolio.Module.WebDisk;component/Image/FileType/ext_ppt_24px.gif", UriKind.RelativeOrAbsolute));
                            break;
                        case 10:
                            result = new BitmapImage(new Uri("pack://application:,,,/Zennolio.Module.WebDisk;component/Image/FileType/ext_wps_24px.gif", UriKind.RelativeOrAbsolute));
                            break;
                        case 11:
                            result = new BitmapImage(new Uri("pack://application:,,,/Zennolio.Module.WebDisk;component/Image/FileType/ext_flash_24px.gif", UriKind.RelativeOrAbsolute));
                            break;
                        case 12:
                            result = new BitmapImage(new Uri("pack://application:,,,/Zennolio.Module.WebDisk;component/Image/FileType/ext_ipa_24px.gif", UriKind.RelativeOrAbsolute));
                            break;
                        case 13:
                            result = new BitmapImage(new Uri("pack://application:,,,/Zennolio.Module.WebDisk;component/Image/FileType/ext_apk_24px.gif", UriKind.RelativeOrAbsolute));
                            break;
                        case 14:
                            result = new BitmapImage(new Uri("pack://application:,,,/Zennolio.Module.WebDisk;component/Image/FileType/ext_exe_24px.gif", UriKind.RelativeOrAbsolute));
                            break;
                    }
                }
                else
                {
                    // Reached only when no group contains the extension.
                    result = new BitmapImage(new Uri("pack://application:,,,/Zennolio.Module.WebDisk;component/Image/FileType/ext_unknow_24px.gif", UriKind.RelativeOrAbsolute));
                }
            }
            return result;
        }

        /// <summary>
        /// Performs the same lookup as GetFileTypeImage24 but returns png icons named without the
        /// size suffix. Any change to the matching or to the codes must be made in both methods.
        /// </summary>
        public static BitmapImage GetFileTypeImage64(object value)
        {
            BitmapImage result = new BitmapImage();
            if (value != null)
            {
                if (ExtDataSource == null)
                {
                    ExtDataSource = GetExtDataSource();
                }
                //文件扩展名
                string extName = value.ToString().Split('.').Last();
                if (ExtDataSource.Where(a => a.Names.Contains(extName)).Count() > 0)
                {
                    switch (ExtDataSource.Where(a => a.Names.Contains(extName)).First().Code)
                    {
                        case 1:
                            result = new BitmapImage(new Uri("pack://application:,,,/Zennolio.Module.WebDisk;component/Image/FileType/ext_folder.png", UriKind.RelativeOrAbsolute));
                            break;
                        case 2:
                            result = new BitmapImage(new Uri("pack://application:,,,/Zennolio.Module.WebDisk;component/Image/FileType/ext_image.png", UriKind.RelativeOrAbsolute));
                            break;
                        case 3:
                            result = new BitmapImage(new Uri("pack://application:,,,/Zennolio.Module.WebDisk;component/Image/FileType/ext_text.png", UriKind.RelativeOrAbsolute));
                            break;
                        case 4:
                            result = new BitmapImage(new Uri("pack://application:,,,/Zennolio.Module.WebDisk;component/Image/FileType/ext_rar.png", UriKind.RelativeOrAbsolute));
                            break;
                        case 5:
                            result = new BitmapImage(new Uri("pack://application:,,,/Zennolio.Module.WebDisk;component/Image/FileType/ext_audio.png", UriKind.RelativeOrAbsolute));
                            break;
                        case 6:
                            result = new BitmapImage(new Uri("pack://application:,,,/Zennolio.Module.WebDisk;component/Image/FileType/ext_vedio.png", UriKind.RelativeOrAbsolute));
                            break;
                        case 7:
                            result = new BitmapImage(new Uri("pack://application:,,,/Zennolio.Module.WebDisk;component/Image/FileType/ext_word.png", UriKind.RelativeOrAbsolute));
                            break;
                        case 8:
                            result = new BitmapImage(new Uri("pack://application:,,,/Zennolio.Module.WebDisk;component/Image/FileType/ext_xls.png", UriKind.RelativeOrAbsolute));
                            break;
                        case 9:
                            result = new BitmapImage(new Uri("pack://application:,,,/Zennolio.Module.WebDisk;component/Image/FileType/ext_ppt.png", UriKind.RelativeOrAbsolute));
                            break;
                        case 10:
                            result = new BitmapImage(new Uri("pack://application:,,,/Zennolio.Module.WebDisk;component/Image/FileType/ext_wps.png", UriKind.RelativeOrAbsolute));
                            break;
                        case 11:
                            result = new BitmapImage(new Uri("pack://application:,,,/Zennolio.Module.WebDisk;component/Image/FileType/ext_flash.png", UriKind.RelativeOrAbsolute));
                            break;
                        case 12:
                            result = new BitmapImage(new Uri("pack://application:,,,/Zennolio.Module.WebDisk;component/Image/FileType/ext_ipa.png", UriKind.RelativeOrAbsolute));
                            break;
                        case 13:
                            result = new BitmapImage(new Uri("pack://application:,,,/Zennolio.Module.WebDisk;component/Image/FileType/ext_apk.png", UriKind.RelativeOrAbsolute));
                            break;
                        case 14:
                            result = new BitmapImage(new Uri("pack://application:,,,/Zennolio.Module.WebDisk;component/Image/FileType/ext_exe.png", UriKind.RelativeOrAbsolute));
                            break;
                    }
                }
                else
                {
                    result = new BitmapImage(new Uri("pack://application:,,,/Zennolio.Module.WebDisk;component/Image/FileType/ext_unknow.png", UriKind.RelativeOrAbsolute));
                }
            }
            return result;
        }

        /// <summary>
        /// 根据文件路径查找图片
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public byte[] GetImageStream(string filePath)
        {
            byte[] result = null;
            // The client is created per call and used for a single request.
            WebSerWebDiskSoapClient client = OpenClient();
            try
            {
                // Strips a fixed server prefix so the service receives only the remaining storage
                // path; a path without that prefix is sent unchanged. A null filePath throws
                // before the try block, so the client is neither closed nor aborted in that case.
                result = client.GetFDFSByte(filePath.Replace("http://10.5.58.2:8080/group1/", ""));
                client.Close();
            }
            catch (System.Exception)
            {
                // On any failure the channel is aborted rather than closed, and the exception is
                // rethrown, so callers see service errors.
                client.Abort();
                throw;
            }

            return result;
        }

        /// <summary>
        /// 打开服务
        /// </summary>
        /// <returns></returns>
        internal WebSerWebDiskSoapClient OpenClient()
        {
            // Builds a new client on every call. The message and buffer limits are set to
            // Int32.MaxValue (2147483647) so large file payloads fit, and all four timeouts are
            // five minutes. The endpoint comes from the WebDiskServiceAddress appSetting. The
            // caller owns the returned client and must Close or Abort it, as GetImageStream does.
            System.ServiceModel.BasicHttpBinding webHttpBinding = new System.ServiceModel.BasicHttpBinding();
            webHttpBinding.MaxReceivedMessageSize = 2147483647;

            webHttpBinding.MaxBufferPoolSize = System.Int32.MaxValue;
            webHttpBinding.MaxBufferSize = System.Int32.MaxValue;
            webHttpBinding.SendTimeout = new TimeSpan(0, 5, 0);
            webHttpBinding.ReceiveTimeout = new TimeSpan(0, 5, 0);
            webHttpBinding.OpenTimeout = new TimeSpan(0, 5, 0);
            webHttpBinding.CloseTimeout = new TimeSpan(0, 5, 0);
            WebSerWebDiskSoapClient client = new WebSerWebDiskSoapClient(webHttpBinding, new System.ServiceModel.EndpointAddress(GetUriByKey("WebDiskServiceAddress")));
            return client;
        }

        /// <summary>
        /// 获取url配置项
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string GetUriByKey(string key)
        {
            try
            {
                // Opens the executable's config file again on every call, so it sees values that
                // ChangeConfiguration has just saved.
                Configuration configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                AppSettingsSection webApiSettings = (AppSettingsSection)configuration.GetSection("appSettings");
                // A missing key makes Settings[key] null, so this dereference throws, and the
                // catch returns an empty string, just as it does for any other read failure.
                return webApiSettings.Settings[key].Value;
            }
            catch (System.Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// 格式化文件大小
        /// </summary>
        /// <param name="size"></param>
        /// <returns></returns>
        public static string FileSize(int size)
        {
            // Integer division truncates the result. KB divides by 1000, while MB and GB divide by
            // 1024000 and 1024000000. Examples: 0 or a negative size gives "-", 1023 gives "1023
            // B", 2048 gives "2 KB", 1500000 gives "1 MB", and Int32.MaxValue gives "2 GB".
            string result = "-";
            if (size > 0)
            {
                if (size >= 1024 && size < 1024000)//大于1KB小于1MB 请转为 KB
                {
                    result = (size / 1000).ToString() + " KB";
                }
                else if (size < 1024)
                {
                    result = size.ToString() + " B";
                }
                else if (size >= 1024000 && size < 1024000000) //大于1MB小于1G请转为 MB
                {
                    result = (size / 1024000).ToString() + " MB";
                }
                else if (size >= 1024000000)
                {
                    result = (size / 1024000000).ToString() + " GB";
                }
            }
            return result;
         }

        /// <summary>
        /// 网络Url获取Byte()数组
        /// </summary>
        /// <param name="photourl"></param>
        /// <returns></returns>
        public static Byte[] BitmapToBytes(string photourl)
        {
            Byte[] result = null;
            try
            {
                // Any failure, such as a malformed URL, an HTTP error status (which GetResponse
                // raises as a WebException) or a dropped connection, is swallowed and null is
                // returned.
                HttpWebRequest httpReq = WebRequest.Create(photourl) as HttpWebRequest;
                using HttpWebResponse HttpWResp = httpReq.GetResponse() as HttpWebResponse;
                using Stream stream1 = HttpWResp.GetResponseStream();
                using MemoryStream stream2 = new MemoryStream();

                // Copies the response body into memory in 4096-byte chunks until Read returns 0 at
                // the end of the stream.
                byte[] buffer = new byte[4096];
                int bytesRead = 0;
                while ((bytesRead = stream1.Read(buffer, 0, buffer.Length)) > 0)
                {
                    stream2.Write(buffer, 0, bytesRead);
                }
                result = stream2.ToArray();
                HttpWResp.Close();
                stream2.Dispose();
                stream1.Dispose();
            }
            catch (System.Exception ex)
            {
            }
            return result;
        }

        public static BitmapImage ByteArrayToBitmapImage(byte[] byteArray)
        {
            BitmapImage result = null;
            try
            {
                // A null or undecodable byte array makes this block throw, and the method then
                // returns null.
                result = new BitmapImage();
                result.BeginInit();
                // OnLoad makes EndInit decode the whole stream at once, so the MemoryStream is not
                // needed afterwards.
                result.CacheOption = BitmapCacheOption.OnLoad;
                result.StreamSource = new MemoryStream(byteArray);
                result.EndInit();
                // Freezing makes the image read-only and usable from threads other than the one
                // that created it.
                result.Freeze();
            }
            catch
            {
                result = null;
            }
            return result;
        }

        /// <summary>
        /// 将BitmapImage转DataByte
        /// </summary>
        /// <param name="bmp">BitmapImage</param>
        /// <returns></returns>
        public static byte[] BitmapImageToByteArray(BitmapImage bmp)
        {
            byte[] result = null;
            try
            {
                // Works only for images that were created from a StreamSource that is still open
                // and seekable. Images loaded from a URI have no StreamSource and return null, and
                // a null bmp is caught and also returns null.
                Stream s = (Stream)bmp.StreamSource;
                if (s != null && s.Length > 0)
                {
                    // Rewinds the stream so the whole image is read, wherever an earlier reader
                    // left the position.
                    s.Position = 0;
                    // Disposing the BinaryReader also closes the source stream. A second call on
                    // the same image therefore fails on s.Length and returns null.
                    using (BinaryReader br = new BinaryReader(s))
                    {
                        result = br.ReadBytes((Int32)s.Length);
                    }
                }
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// 将IList集合Model强转成List（Model）
        /// </summary>
        /// <typeparam name="T">model类型</typeparam>
        /// <param name="gbList">IList</param>
        /// <returns></returns>
        public static List<T> ConvertIListToList<T>(IList gbList) where T : class
        {
            // Returns null, not an empty list, for null or empty input. Elements that are null or
            // are not T are dropped, so the result can be shorter than the input or even empty.
            if (gbList != null && gbList.Count > 0)
            {
                List<T> list = new List<T>();
                for (int i = 0; i < gbList.Count; i++)
                {
                    T item = gbList[i] as T;
                    if (item != null)
                        list.Add(item);
                }
                return list;
            }
            return null;
        }

        /// <summary>
        /// 静态资源转换为字节数据
        /// </summary>
        /// <param name="uri">静态资源路径</param>
        /// <returns></returns>
        public static Byte[] GetByteByStaticPhoto(string uri)
        {
            Byte[] result = null;
            // The single-argument Uri constructor needs an absolute URI, typically the pack URI of
            // an application resource. This method has no catch, so lookup and read errors reach
            // the caller.
            var ts = Application.GetResourceStream(new Uri(uri));
            Stream bmp = ts.Stream;
            if (bmp != null && bmp.Length > 0)
            {
                bmp.Position = 0;
                using (BinaryReader br = new BinaryReader(bmp))
                {
                    result = br.ReadBytes((Int32)bmp.Length);
                }
                // The stream is already closed by the BinaryReader; this call just releases it on
                // this path as well.
                bmp.Dispose();
            }
            return result;
        }

        /// <summary>
        /// 获取磁盘中可用空间最大的磁盘分区，设置为默认下载目录
        /// </summary>
        public void SetFileDownloadPath()
        {
            try
            {
                // Does nothing when the WMI query failed (null) or found no fixed drives (an empty
                // list).
                List<HardDiskPartition> diskData = GetDiskListInfo();
                if (diskData != null && diskData.Count > 0)
                {
                    HardDiskPartition hardDisk = diskData.OrderByDescending(a => a.FreeSpace).First();
                    // DeviceID is a drive letter with colon, such as "D:", so this gives
                    // "D:\JalnenorFileDownload".
                    StringBuilder downloadPath = new StringBuilder(hardDisk.PartitionName + "\\JalnenorFileDownload");
                    SetFileDownloadPath(downloadPath.ToString());
                }
            }
            catch (System.Exception ex)
            {
                // Errors from creating the folder propagate to the caller. Errors from saving the
                // setting do not, because ChangeConfiguration swallows them.
                throw ex;
            }
        }

        /// <summary>
        /// 设置自定义文件默认下载目录
        /// </summary>
        /// <param name="fileDownloadPath">目录路径</param>
        public void SetFileDownloadPath(string fileDownloadPath)
        {
            // CreateDirectory also creates missing parent folders. If it fails, the exception
            // propagates and the setting is not saved.
            if (!Directory.Exists(fileDownloadPath))
            {
                Directory.CreateDirectory(fileDownloadPath);
            }
            ChangeConfiguration("FileDownloadPath", fileDownloadPath);
        }

        public static void ChangeConfiguration(string Key, string Value)
        {
            try
            {
                // Every error, such as missing write access to the config file, is swallowed, so
                // the caller cannot tell whether the value was saved.
                Configuration Cfa = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                AppSettingsSection ass = (AppSettingsSection)Cfa.GetSection("appSettings");
                // Remove followed by Add replaces an existing value; removing a key that is absent
                // does nothing.
                ass.Settings.Remove(Key);
                ass.Settings.Add(Key, Value);
                // Minimal mode writes only the properties that changed to the executable's config
                // file.
                Cfa.Save(ConfigurationSaveMode.Minimal);
            }
            catch (System.Exception ex)
            {
            }
        }
        /// <summary>
        /// 获取磁盘分区信息
        /// </summary>
        /// <returns></returns>
        private List<HardDiskPartition> GetDiskListInfo()
        {
            List<HardDiskPartition> result = null;
            try
            {
                // Queries every logical disk through WMI. Only disks whose DriveType equals the
                // Fixed enum value, which is 3 both in .NET and in Win32_LogicalDisk, are kept.
                SelectQuery query = new SelectQuery("select * from win32_logicaldisk");
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(query);
                ManagementObjectCollection objCol = searcher.Get();
                if (objCol != null && objCol.Count > 0)
                {
                    // Returns null when the query fails or returns nothing, but an empty list when
                    // disks exist and none are fixed.
                    result = new List<HardDiskPartition>();
                    HardDiskPartition diskItem = null;
                    foreach (ManagementObject obj in objCol)
                    {
                        int driveType = System.Convert.ToInt32(obj["DriveType"]);
                        if (driveType != System.Convert.ToInt32(DriveType.Fixed))
                            continue;
                        diskItem = new HardDiskPartition();
                        // Converts bytes to GiB, so 53687091200 bytes gives 50.0.
                        // SetFileDownloadPath sorts drives by this value.
                        diskItem.FreeSpace = System.Convert.ToDouble(obj["FreeSpace"]) / (1024 * 1024 * 1024.0);
                        diskItem.SumSpace = System.Convert.ToDouble(obj["Size"]) / (1024 * 1024 * 1024.0);
                        diskItem.PartitionName = obj["DeviceID"].ToString();
                        result.Add(diskItem);
                    }
                }
            }
            catch (System.Exception ex)
            {
            }
            return result;
        }
    }
}
