// Small replacement of System.Web's HttpContext for the web disk's preview code, which was written
// for a web server: the program's own folder stands for the site's root.
using System;
using System.IO;
using System.Net;

namespace System.Web
{
    internal class HttpContext
    {
        public static readonly HttpContext Current = new HttpContext();

        public readonly HttpServerUtility Server = new HttpServerUtility();
    }

    internal class HttpServerUtility
    {
        public string UrlDecode(string text)
        {
            return WebUtility.UrlDecode(text);
        }

        /// <summary>"~" and paths under it map into the program's folder.</summary>
        public string MapPath(string path)
        {
            return Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, path.TrimStart('~', '/', '\\')));
        }
    }
}
