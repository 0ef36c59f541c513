/*
 * Helpers for online preview of remote files under ASP.NET. ConvertURL decrypts a parameter string
 * into a UrlParams model, filling it with GetFileName and GetFileType. ClacLocalFilePath maps a
 * URL to a download path inside a per-URL folder named by GetEncryptCode, and LocalPathToUrl maps
 * such local paths back to public URLs. Methods that read HttpContext.Current need an active HTTP
 * request and throw NullReferenceException outside one.
 */
using System;
using System.Web;
using VELRINIX.Util.General.Security;
using System.Configuration;
using System.IO;
using System.Net;
using Zennolio.Module.WebDisk.ViewModel;
using System.ComponentModel;
using System.Reflection;

namespace VELRINIX.OnlinePreview
{
    /// <summary>
    /// 公共操作类
    /// </summary>
    internal class Common
    {
        /// <summary>
        /// 从地址中解析出参数
        /// </summary>
        /// <param name="preStr"></param>
        /// <returns></returns>
        internal static UrlParams ConvertURL(string preStr)
        {
            if (string.IsNullOrEmpty(preStr))
            {
                throw new ArgumentNullException("preStr");
            }
            AES aes = new AES();
            string url = aes.Decode(preStr);

            // The decoded text must hold exactly three '*'-separated fields (URL, key, timestamp);
            // any other count returns null rather than throwing.
            string[] param = url.Split('*');

            if (param != null && param.Length == 3)
            {
                UrlParams model = new UrlParams();
                model.Url = HttpContext.Current.Server.UrlDecode(param[0]);
                model.Key = param[1];
                // long.Parse throws FormatException if the third field is not an integer.
                model.Timestamp = long.Parse(param[2]);
                // Example: decoded "files%2Fa.PDF*k1*42" gives Url "files/a.PDF", Key "k1",
                // Timestamp 42, FileName "a.PDF" and FileType "pdf".
                model.FileName = GetFileName(model.Url);
                model.FileType = GetFileType(model.Url);
                return model;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 从文件路径中获取文件类型
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        internal static string GetFileType(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                throw new ArgumentNullException("filePath");
            }
            if (filePath.LastIndexOf(".") < 0)
            {
                return "";
            }

            // Takes everything after the last dot, lowercased; e.g. "a/B.PDF" gives "pdf".
            string type = filePath.Substring(filePath.LastIndexOf(".") + 1).ToLower();

            return type;
        }

        /// <summary>
        /// 根据url获取文件名称
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        internal static string GetFileName(string url)
        {
            if (url.LastIndexOf("/") > 0)
            {
                return url.Substring(url.LastIndexOf("/") + 1);
            }
            else if (url.LastIndexOf("\\") > 0)
            {
                return url.Substring(url.LastIndexOf("\\") + 1);
            }

            return url;
        }

        /// <summary>
        /// 检测文件是否存在
        /// </summary>
        /// <param name="fileUrl"></param>
        /// <returns></returns>
        internal static bool RemoteFileIsExist(string fileUrl)
        {
            //flag失败标志
            bool flag = false;

            //如果远程文件地址为空，则不必再检测，直接返回失败
            if (string.IsNullOrEmpty(fileUrl))
            {
                return false;
            }

            try
            {
                //创建WebRequest对象
                WebRequest webRequest = WebRequest.Create(fileUrl);
                // The timeout is ten seconds in milliseconds; a slower host counts as missing.
                webRequest.Timeout = 10000;
                //获取WebResponse对象
                using WebResponse response = webRequest.GetResponse();
                //判断文件是否找到
                if (response != null)
                {
                    flag = true;
                }
            }
            catch (Exception)
            {
                flag = false;
            }

            return flag;
        }

        /// <summary>
        /// 下载远程文件至本地
        /// </summary>
        /// <param name="url"></param>
        /// <param name="localFile"></param>
        internal static void FileDownload(string url, string localFile)
        {
            if (string.IsNullOrEmpty(url) || string.IsNullOrEmpty(localFile))
            {
                // Thrown with no parameter name for either empty argument.
                throw new ArgumentNullException();
            }

            WebClient client = new WebClient();
            client.DownloadFile(url, localFile);
        }

        /// <summary>
        /// 将本地跟目录的相对物理路径名称转换为相对URL名称
        /// </summary>
        /// <param name="localPath"></param>
        /// <returns></returns>
        internal static string LocalPathToUrl(string localPath)
        {
            // A missing ViewUrl setting is null and concatenates as empty, leaving only the
            // virtual part.
            return ConfigurationManager.AppSettings["ViewUrl"] + LocalPathToVirtualUrl(localPath);
        }

        /// <summary>
        /// 将本地跟目录的相对物理路径名称转换为相对Virtual_URL名称
        /// </summary>
        /// <param name="localPath"></param>
        /// <returns></returns>
        internal static string LocalPathToVirtualUrl(string localPath)
        {
            // Strips the application root's physical path and turns backslashes into slashes; e.g.
            // with root "C:\site", "C:\site\down\f.pdf" becomes "/down/f.pdf".
            return localPath.Replace(HttpContext.Current.Server.MapPath("~"), "").Replace("\\", "/");
        }

        /// <summary>
        /// 计算文件文件路径
        /// </summary>
        /// <param name="url"></param>
        internal static string ClacLocalFilePath(string url)
        {
            string encryptCode = GetEncryptCode(url);
            // Each URL gets its own folder under DownFolder, named by GetEncryptCode and created
            // on first use.
            string localpath = HttpContext.Current.Server.MapPath(ConfigurationManager.AppSettings["DownFolder"] + "\\" + encryptCode);
            if (!Directory.Exists(localpath))
            {
                Directory.CreateDirectory(localpath);
            }

            // Path.GetFileName drops any separators left in the last URL segment.
            string fileName = Path.GetFileName(GetFileName(url));
            string basePath = Path.GetFullPath(localpath).TrimEnd('\\') + "\\";
            // Rejects an empty name or one that resolves outside the folder, such as "..", which
            // would combine to the parent directory.
            if (string.IsNullOrEmpty(fileName)
                || !Path.GetFullPath(Path.Combine(localpath, fileName)).StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("url");
            }

            return localpath + "\\" + fileName;
        }

        /// <summary>
        /// 根据url获取对应的md5码
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        internal static string GetEncryptCode(string url)
        {
            // Its result names the per-URL download folder in ClacLocalFilePath.
            return Encrypt.MD5(url);
        }

        internal static string GetEnumDesc(Enum e)
        {
            // GetField returns null for values with no matching field name, such as combined flags
            // or undefined numbers, and the next line then throws NullReferenceException.
            FieldInfo field = e.GetType().GetField(e.ToString());
            DescriptionAttribute[] attributes = (DescriptionAttribute[])field.GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (attributes.Length > 0)
                return attributes[0].Description;
            else
                return e.ToString();
        }
    }
}
