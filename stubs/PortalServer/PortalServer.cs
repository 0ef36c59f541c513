// Stand-in for the portal's servers, which cannot be had here: a small HTTP server on 127.0.0.1.
//   /Login (form UserName, PassWord) signs in any non-empty user name and password: two cookies
//                                   and the user's JSON (a sign-in service is not rebuilt).
//   /update/...                     the files under www/update (the UpdatePath of App.config).
//   /experiment/<name>.zip          the folder www/experiment/<name>, zipped when asked for.
//   /AppApi                         the app web API (AppApi.cs).
//   /AppFiles/<ID>.png              the apps' pictures, the files under www/AppFiles.
//   /WebDisk                        the web disk's SOAP service (WebDisk.cs).
using System;
using System.IO;
using System.IO.Compression;
using System.Collections.Specialized;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;

namespace PortalServer
{
    public partial class Server
    {
        private readonly HttpListener listener = new HttpListener();

        /// <param name="prefix">for example http://127.0.0.1:8085/</param>
        /// <param name="root">the folder that holds update/, experiment/ and webdisk/</param>
        public Server(string prefix, string root)
        {
            Root = root;
            listener.Prefixes.Add(prefix);
        }

        public string Root { get; private set; }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); }
                    catch (Exception) { return; }
                    ThreadPool.QueueUserWorkItem(_ => Serve(context));
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Stop();
        }

        private void Serve(HttpListenerContext context)
        {
            HttpListenerResponse response = context.Response;
            try
            {
                string path = context.Request.Url.AbsolutePath;
                if (path == "/Login")
                    Login(context);
                else if (path == "/AppApi")
                    AppApi(context);
                else if (path.StartsWith("/AppFiles/"))
                    SendFile(response, Path.Combine(Root, "AppFiles", Uri.UnescapeDataString(path.Substring(10)).TrimStart('/')));
                else if (path.StartsWith("/update/"))
                    SendFile(response, Path.Combine(Root, "update", Uri.UnescapeDataString(path.Substring(8)).TrimStart('/')));
                else if (path.StartsWith("/experiment/") && path.EndsWith(".zip"))
                    SendZip(response, Path.Combine(Root, "experiment", Uri.UnescapeDataString(path.Substring(12, path.Length - 16)).TrimStart('/')));
                else if (path == "/WebDisk")
                    WebDisk(context);
                else
                    response.StatusCode = 404;
            }
            catch (Exception exc)
            {
                response.StatusCode = 500;
                Send(response, exc.Message, "text/plain");
            }
            response.Close();
        }

        private void Login(HttpListenerContext context)
        {
            NameValueCollection form = Form(context);
            string userName = form["UserName"];
            string passWord = form["PassWord"];
            if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(passWord))
            {
                Send(context.Response, "{\"isLogin\":false}", "application/json");
                return;
            }
            // The id comes from the name alone, so a user keeps it across restarts of the stand-in.
            int id = (int)(BitConverter.ToUInt32(MD5.HashData(Encoding.UTF8.GetBytes(userName)), 0) % int.MaxValue) + 1;
            context.Response.Cookies.Add(new Cookie("SessionId", Guid.NewGuid().ToString("N"), "/"));
            context.Response.Cookies.Add(new Cookie("UserInfo", string.Format(
                "loginUserName={0}&loginPassWord={1}&userID={2}&realName={0}&email={0}@example.org&face=&sex=0&userType=1&schoolID=0&loginFrom=client",
                Uri.EscapeDataString(userName), Uri.EscapeDataString(passWord), id), "/"));
            Send(context.Response, string.Format(
                "{{\"isLogin\":true,\"ID\":{0},\"UserName\":\"{1}\",\"RealName\":\"{1}\",\"Email\":\"{1}@example.org\",\"Face\":\"\"}}",
                id, userName.Replace("\\", "\\\\").Replace("\"", "\\\"")), "application/json");
        }

        // The form body of a POST: the clients send user names and passwords there, not in the address.
        private static NameValueCollection Form(HttpListenerContext context)
        {
            using (StreamReader reader = new StreamReader(context.Request.InputStream))
                return HttpUtility.ParseQueryString(reader.ReadToEnd());
        }

        private static void SendFile(HttpListenerResponse response, string path)
        {
            if (!File.Exists(path))
            {
                response.StatusCode = 404;
                return;
            }
            Send(response, File.ReadAllBytes(path), "application/octet-stream");
        }

        private static void SendZip(HttpListenerResponse response, string folder)
        {
            if (!Directory.Exists(folder))
            {
                response.StatusCode = 404;
                return;
            }
            string zip = Path.GetTempFileName();
            File.Delete(zip);
            ZipFile.CreateFromDirectory(folder, zip);
            SendFile(response, zip);
            File.Delete(zip);
        }

        private static void Send(HttpListenerResponse response, string text, string contentType)
        {
            Send(response, Encoding.UTF8.GetBytes(text), contentType + "; charset=utf-8");
        }

        private static void Send(HttpListenerResponse response, byte[] body, string contentType)
        {
            response.ContentType = contentType;
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
        }

        public static void Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:8085/";
            Server server = new Server(prefix, Path.Combine(AppContext.BaseDirectory, "www"));
            server.Start();
            Console.WriteLine("Portal stand-in listening on " + prefix);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
