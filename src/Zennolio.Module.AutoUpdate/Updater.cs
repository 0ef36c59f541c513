/*
 * Checks a remote update manifest against a local one and, when the main version differs, hands
 * off to a separate updater process. CheckUpdateStatus stores the server base path and current
 * version in static properties and makes sure a local update.xml exists beside the entry assembly,
 * seeding it with CreateXML if needed. On a pool thread it then downloads the server's update.xml
 * and compares MainAppVersion strings. On a mismatch it records OldVersion and NewVersion and
 * calls the static StartUpdateUpdate, which prepares an Update folder next to the application
 * folder, starts AutoUpdater.exe there with Base64 arguments, and blocks until it exits.
 * UpdatePath, CurrVersion, OldVersion, NewVersion and serverXMLObj are shared static state, so
 * they must be set, by CheckUpdateStatus or directly, before the other methods read them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Net;
using Zennolio.Module.AutoUpdate.Lib;
using FileInfo = Zennolio.Module.AutoUpdate.Lib.FileInfo;
using System.IO;
using System.Xml.Serialization;
using System.Reflection;
using System.Windows;
using System.Threading;
using System.Configuration;
using Zennolio.Common.Custom;
using System.Windows.Threading;


namespace Zennolio.Module.AutoUpdate
{
    /// <summary>
    /// Nearly all state lives in statics; the instance is used to reach the cached CallExeName
    /// through Instance.
    /// </summary>
    public class Updater
    {
        public Updater() { }

        /// <summary>
        /// Parameterless signature that lets ShowAlert be marshalled through Dispatcher.Invoke.
        /// </summary>
        public delegate void DeleAlert();
        public bool UpdateFinished = false;
        /// <summary>
        /// Singleton Updater
        /// </summary>
        private static Updater _instance;
        
        /// <summary>
        /// Created lazily on first read; that first read also sets serverXMLObj to a new empty
        /// UpdateListInfo, replacing whatever it held.
        /// </summary>
        public static Updater Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new Updater();
                    serverXMLObj = new UpdateListInfo();
                }
                return _instance;
            }
        }
        /// <summary>
        /// Receives the version, files path and description copied from the last downloaded server
        /// manifest; its ListFileInfo is not copied.
        /// </summary>
        public static UpdateListInfo serverXMLObj;

        /// <summary>
        /// Reads appSettings from the executable's own config file and returns an empty string if
        /// the key is missing (Settings[key] is then null) or the config cannot be opened.
        /// </summary>
        public static string GetUriByKey(string key)
        {
            try
            {
                System.Configuration.Configuration configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                AppSettingsSection appSettings = (AppSettingsSection)configuration.GetSection("appSettings");
                return appSettings.Settings[key].Value;

            }
            catch (Exception)
            {
                return "";
            }

        }
        /// <summary>
        /// 创建XML文件
        /// </summary>
        /// <param name="xmlFilePath"></param>
        public static void CreateXML(string xmlFilePath)
        {
            // Seeding with CurrVersion means the first check after creation compares the server
            // version against the version passed to CheckUpdateStatus.
            UpdateListInfo ule = new UpdateListInfo();
            ule.MainAppVersion = Updater.CurrVersion;

            ule.UpdateFilesPath = Updater.UpdatePath;
            ule.UpdatedDescription = "初始版本";
            // The single seeded entry has only a FileName, so its FileVersion stays at its
            // default.
            ule.ListFileInfo = new List<FileInfo>();
            ule.ListFileInfo.Add(new FileInfo()
            {
                FileName = "Zennolio.exe"
            });


            XmlSerializer xs = new XmlSerializer(typeof(UpdateListInfo));
            // FileMode.Create truncates an existing file, so any earlier manifest at this path is
            // replaced.
            FileStream fs = new FileStream(xmlFilePath, FileMode.Create, FileAccess.Write);
            xs.Serialize(fs, ule);
            fs.Close();
        }

        /// <summary>
        /// update
        /// </summary>
        /// <param name="strUpdatePath"></param>
        /// <param name="currentVersion"></param>
        public static void CheckUpdateStatus(string strUpdatePath, string currentVersion, bool isAlert)
        {
            // Set before queuing so that CreateXML and the later update code on other threads read
            // these values.
            UpdatePath = strUpdatePath;
            CurrVersion = currentVersion;
            // The check runs on the thread pool so the caller is not blocked; the result arrives
            // later through DownloadDataCompleted.
            ThreadPool.QueueUserWorkItem(new WaitCallback(delegate(object s)
            {

                string currentAppPath = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
                // An existing local manifest is kept, so the stored version only changes when
                // something rewrites this file.
                if (!File.Exists(currentAppPath + "/update.xml"))
                {
                    CreateXML(currentAppPath + "/update.xml");
                }

                // The server manifest is expected directly under the base path, e.g. UpdatePath
                // "base" gives "base/update.xml".
                string xmlPath = UpdatePath + "/update.xml";
                WebClient client = new WebClient();
                client.DownloadDataCompleted += delegate(object x, DownloadDataCompletedEventArgs y)
                {
                    try
                    {
                        // Reading Result throws when the download failed or was cancelled, which
                        // sends network errors into the catch below.
                        MemoryStream ms = new MemoryStream(y.Result);

                        XmlSerializer xml = new XmlSerializer(typeof(UpdateListInfo));
                        using StreamReader reader = new StreamReader(ms);
                        UpdateListInfo serverXML = xml.Deserialize(reader) as UpdateListInfo;
                        // A fresh object receives three fields only; the server's file list is not
                        // kept here.
                        Updater.serverXMLObj = new UpdateListInfo();
                        Updater.serverXMLObj.MainAppVersion =  serverXML.MainAppVersion;
                        Updater.serverXMLObj.UpdateFilesPath = serverXML.UpdateFilesPath;
                        Updater.serverXMLObj.UpdatedDescription = serverXML.UpdatedDescription;

                        // local xml file version
                        XmlSerializer localXml = new XmlSerializer(typeof(UpdateListInfo));
                        using StreamReader localReader = new StreamReader(currentAppPath + "/update.xml");
                        UpdateListInfo localXMLObj = localXml.Deserialize(localReader) as UpdateListInfo;
                        reader.Close();
                        localReader.Close();
                        // 有新版本需要升级
                        if (localXMLObj.MainAppVersion != Updater.serverXMLObj.MainAppVersion)
                        {

                            // The comparison is plain string inequality, so any difference, such
                            // as "1.0" vs "1.0.0" or a lower server version, starts an update.
                            Updater.OldVersion = localXMLObj.MainAppVersion;
                            Updater.NewVersion = Updater.serverXMLObj.MainAppVersion;
                            // Runs on the thread that raised DownloadDataCompleted and blocks it
                            // until the updater process exits.
                            StartUpdateUpdate(Updater.serverXMLObj.UpdatedDescription);

                        }
                        else
                        {
                            // The "up to date" alert appears only for checks the user requested;
                            // background checks stay silent.
                            if (isAlert)
                            {
                                // MessageAlert is a UI element, so it is created on the
                                // application's dispatcher thread rather than this worker thread.
                                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new DeleAlert(ShowAlert));
                            }
                            
                        }
                    }
                    catch (Exception exc)
                    {
                        // A check the user asked for reports that it failed.
                        if (isAlert)
                        {
                            Application.Current.Dispatcher.Invoke(new Action(() => new MessageAlert(0, "系统提示", "检查更新失败：" + exc.Message).Show()));
                        }
                    }
                };

                // Returns at once; the pool work item ends here and the handler above runs when
                // the download completes.
                client.DownloadDataAsync(new Uri(xmlPath));


            }));
        }

        /// <summary>
        /// Must run on the UI thread, which is why CheckUpdateStatus reaches it through the
        /// dispatcher.
        /// </summary>
        public static void ShowAlert()
        {
            MessageAlert msg = new MessageAlert(0, "系统提示", "当前已经是最新版本,无需进行更新!");
            msg.Show();
        }





        /// <summary>
        /// 相比较，得到服务器端需要更新的文件
        /// </summary>
        /// <param name="clientXML"></param>
        /// <param name="serverXML"></param>
        /// <returns></returns>
        public static List<FileInfo> DiffXMLGetUpdateList(UpdateListInfo clientXML, UpdateListInfo serverXML)
        {
            // Returns an empty list when main versions match, whatever the file versions.
            // Otherwise it returns server files that are missing on the client or have a different
            // FileVersion; e.g. client {a:1, b:1}, server {a:2, b:1, c:1} gives [a, c]. Files
            // present only on the client are ignored.
            List<FileInfo> lstFileInfo = new List<FileInfo>();
            if (clientXML.MainAppVersion != serverXML.MainAppVersion)
            {
                OldVersion = clientXML.MainAppVersion;
                NewVersion = serverXML.MainAppVersion;

                foreach (FileInfo item in serverXML.ListFileInfo)
                {
                    // Matching is by exact, case-sensitive FileName; with duplicate client names
                    // the first one is compared.
                    if (clientXML.ListFileInfo.Where(a => a.FileName == item.FileName).Count() > 0)
                    {
                        FileInfo fi = clientXML.ListFileInfo.Where(a => a.FileName == item.FileName).First();
                        if (fi.FileVersion != item.FileVersion)
                        {
                            lstFileInfo.Add(item);
                        }
                    }
                    else
                    {
                        lstFileInfo.Add(item);
                    }



                }
            }


            return lstFileInfo;

        }

        /// <summary>
        /// Downloads the server manifest and writes it over the local update.xml through UpdateXML,
        /// so the next check sees matching versions.
        /// </summary>
        public static void UpdateServerXML()
        {
            string xmlPath = UpdatePath + "/update.xml";

            WebClient client = new WebClient();
            client.DownloadDataCompleted += delegate(object x, DownloadDataCompletedEventArgs y)
                {
                    try
                    {
                        MemoryStream ms = new MemoryStream(y.Result);

                        XmlSerializer xs = new XmlSerializer(typeof(UpdateListInfo));
                        StreamReader reader = new StreamReader(ms);
                        UpdateListInfo uli = xs.Deserialize(reader) as UpdateListInfo;

                        MessageBox.Show(uli.ListFileInfo.Count.ToString());

                        string currentAppPath = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
                        // If the download or parsing fails, the exception is caught before this
                        // line and the local file is left as it was.
                        Updater.UpdateXML(currentAppPath + "/update.xml", uli);
                    }
                    catch
                    {

                    }
                };

            client.DownloadDataAsync(new Uri(xmlPath));
        }




        /// <summary>
        /// 执行升级升级(自动升级模块自己升级自己)
        /// </summary>
        /// <param name="lstFileInfo"></param>
        public void StartUpdateUpdate(List<FileInfo> lstFileInfo)
        {

            //退回到根目录 .如从D:/CalTool/App 退回到 D:/CalTool 
            //(Path.DirectorySeparatorChar == "\\" 代表退回到上级文件夹)
            string appRoot = Assembly.GetEntryAssembly().Location.Substring(0,
                Assembly.GetEntryAssembly().Location.LastIndexOf(Path.DirectorySeparatorChar));
            // Two levels up from the executable: for X/App/prog.exe, appRoot is X/App and
            // parentRoot is X, so updates go under X/Update.
            string parentRoot = appRoot.Substring(0,
                appRoot.LastIndexOf(Path.DirectorySeparatorChar));

            // Update 目录（更新目录）
            string updatePath = Path.Combine(parentRoot, "Update");
            // Unlike the static overload, this one keeps whatever the Update folder already holds.
            if (!Directory.Exists(updatePath))
            {
                Directory.CreateDirectory(updatePath);
            }
            // Update/Guid 目录 root
            updatePath = Path.Combine(updatePath, Guid.NewGuid().ToString());
            // A new GUID gives every run its own subfolder, so copies from earlier runs are never
            // overwritten.
            if (!Directory.Exists(updatePath))
            {
                Directory.CreateDirectory(updatePath); //创建更新目录
            }

            // Update/Guid/AutoUpdater.exe 自动更新模块拷贝到更新目录 
            string desTempUpdater = Path.Combine(updatePath, "AutoUpdater.exe");
            // This overload copies AutoUpdater.exe from the application folder itself and
            // overwrites any existing copy.
            File.Copy(Path.Combine(appRoot, "AutoUpdater.exe"), desTempUpdater, true);

            // AutoUpdater.exe 执行路径
            ProcessStartInfo cmdStartInfo = new ProcessStartInfo(desTempUpdater);
            cmdStartInfo.CreateNoWindow = true;
            // CreateNoWindow only takes effect when UseShellExecute is false.
            cmdStartInfo.UseShellExecute = false;
            // 支取右边备份+自身.exe的worker根路径
            cmdStartInfo.WorkingDirectory = desTempUpdater.Substring(0, desTempUpdater.LastIndexOf(Path.DirectorySeparatorChar));


            string desContent = "";
            // Joins each file's Desc on its own line; an empty list leaves desContent empty and
            // the placeholder below is used.
            foreach (FileInfo item in lstFileInfo)
            {
                desContent += item.Desc + "\r\n";
            }
            string formatStr = "发现新版本 {0}(当前版本{1}) 更新内容如下:\r\n";
            // 开始帮助升级parms
            StringBuilder parms = new StringBuilder();
            // Argument layout: the verb "update", then five space-separated Base64 fields: exe
            // name without extension, GUID folder, appRoot, description text, server UpdatePath.
            // Base64 keeps spaces and line breaks inside paths and text from splitting the
            // arguments.
            parms.Append("update ");
            parms.Append(Convert.ToBase64String(Encoding.UTF8.GetBytes(CallExeName)));
            parms.Append(" ");
            // 备份路径
            parms.Append(Convert.ToBase64String(Encoding.UTF8.GetBytes(updatePath)));
            parms.Append(" ");
            parms.Append(Convert.ToBase64String(Encoding.UTF8.GetBytes(appRoot)));

            // 更新说明非空判断
            if (string.IsNullOrEmpty(desContent))
            {
                desContent = "暂无更新说明;";
            }

            // 更新描述
            string updateContent = string.Format(formatStr, NewVersion, OldVersion) + desContent;
            parms.Append(" ");
            parms.Append(Convert.ToBase64String(Encoding.UTF8.GetBytes(updateContent)));

            parms.Append(" ");
            parms.Append(Convert.ToBase64String(Encoding.UTF8.GetBytes(UpdatePath)));

            // 设置参数
            cmdStartInfo.Arguments = parms.ToString();
            Process updaterProcess = Process.Start(cmdStartInfo); // update信息到启动新进程不阻塞原来进程执行update升级包任务
            // Blocks the calling thread until the updater process exits.
            updaterProcess.WaitForExit(); // 等待进程结束（即等待更新任务完成）


        }

        private string _callExeName;
        /// <summary>
        /// CalTool.exe 返回不带后缀的 “CalTool”
        /// </summary>
        public string CallExeName
        {
            get
            {
                // Computed once and cached; for X/App/prog.exe it yields "prog".
                if (string.IsNullOrEmpty(_callExeName))
                {
                    _callExeName = Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly().Location);

                }
                return _callExeName;
            }
        }

        public virtual Version CurrentVersion
        {
            // new Version throws if ProductVersion is not in major.minor[.build[.revision]] form,
            // e.g. with a text suffix.
            get { return new Version(FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).ProductVersion); }
        }

        public virtual string CurrentApplicationDirectory
        {
            get { return Path.GetDirectoryName(Assembly.GetEntryAssembly().Location); }

        }

        /// <summary>
        /// Set by the version check or DiffXMLGetUpdateList and used only to build the update
        /// description text.
        /// </summary>
        public static string OldVersion
        {
            get;
            set;
        }

        public static string NewVersion
        {
            get;
            set;
        }


        /// <summary>
        /// Base location of the server manifest; it is also passed on to the updater as the last
        /// argument.
        /// </summary>
        public static string UpdatePath
        {
            get;
            set;
        }


        /// <summary>
        /// Read only by CreateXML when seeding a new local manifest.
        /// </summary>
        public static string CurrVersion
        {
            get;
            set;
        }

        /// <summary>
        /// 执行升级
        /// </summary>
        /// <param name="updatedDescription"></param>
        public static void StartUpdateUpdate(string updatedDescription)
        {

            //退回到根目录 .如从D:/CalTool/App 退回到 D:/CalTool 
            //(Path.DirectorySeparatorChar == "\\" 代表退回到上级文件夹)
            string appRoot = Assembly.GetEntryAssembly().Location.Substring(0,
                Assembly.GetEntryAssembly().Location.LastIndexOf(Path.DirectorySeparatorChar));
            // Same two-level climb as the instance overload, giving the parent of the application
            // folder.
            string parentRoot = appRoot.Substring(0,
                appRoot.LastIndexOf(Path.DirectorySeparatorChar)); 

            // Update 目录（更新目录）
            string updatePath = Path.Combine(parentRoot, "Update");
            // DeleteDir empties Update but leaves the folder itself, so CreateDirectory below is a
            // no-op when it already existed.
            DeleteDir(updatePath);//删除update目录
            Directory.CreateDirectory(updatePath);

            // Update/Guid 目录 root
            updatePath = Path.Combine(updatePath, Guid.NewGuid().ToString());
            if (!Directory.Exists(updatePath))
            {
                Directory.CreateDirectory(updatePath); //创建更新目录
            }

            // Update/Guid/AutoUpdater.exe 自动更新模块拷贝到更新目录 
            string desTempUpdater = Path.Combine(updatePath, "AutoUpdater.exe");


            // 自动更新模块在 
            foreach (string modulePath in Directory.GetFiles(Path.Combine(appRoot, "Modules"), "AutoUpdater.*"))
            {
                // the program with the files it runs from
                File.Copy(modulePath, Path.Combine(updatePath, Path.GetFileName(modulePath)), true);
            }


            // AutoUpdater.exe 执行路径
            ProcessStartInfo cmdStartInfo = new ProcessStartInfo(desTempUpdater);
            // Every Modules file matching AutoUpdater.* is copied into the GUID folder first; if
            // none of them is AutoUpdater.exe, desTempUpdater does not exist and Process.Start
            // throws.
            cmdStartInfo.CreateNoWindow = true;
            cmdStartInfo.UseShellExecute = false;
            // 提取最后参数+自身.exe的worker根路径
            cmdStartInfo.WorkingDirectory = desTempUpdater.Substring(0, desTempUpdater.LastIndexOf(Path.DirectorySeparatorChar));


            string desContent = "";
            // 描述格式化
            string[] descriptions = updatedDescription.Split(';');
            // Each piece is followed by ";\r\n": "Fix A;Fix B" becomes "Fix A;\r\nFix B;\r\n", and
            // a trailing ';' adds a final ";\r\n" line. A null description throws at the Split.
            foreach (var item in descriptions)
            {
                desContent += item + ";\r\n";
            }
            string formatStr = "发现新版本 {0}(当前版本{1}) 更新内容如下:\r\n";
            // 开始帮助升级parms
            StringBuilder parms = new StringBuilder();
            parms.Append("update ");
            // Same argument layout as the instance overload; the exe name is reached through
            // Instance because this method is static.
            parms.Append(Convert.ToBase64String(Encoding.UTF8.GetBytes(Instance.CallExeName)));
            parms.Append(" ");
            // 备份路径
            parms.Append(Convert.ToBase64String(Encoding.UTF8.GetBytes(updatePath)));
            parms.Append(" ");
            parms.Append(Convert.ToBase64String(Encoding.UTF8.GetBytes(appRoot)));

            // 更新说明非空判断
            if (string.IsNullOrEmpty(desContent))
            {
                desContent = "暂无更新说明;";
            }

            // 更新描述
            string updateContent = string.Format(formatStr, NewVersion, OldVersion) + desContent;
            parms.Append(" ");
            parms.Append(Convert.ToBase64String(Encoding.UTF8.GetBytes(updateContent)));
            parms.Append(" ");
            parms.Append(Convert.ToBase64String(Encoding.UTF8.GetBytes(UpdatePath)));


            // 设置参数
            cmdStartInfo.Arguments = parms.ToString();
            Process updaterProcess = Process.Start(cmdStartInfo); // update信息到启动新进程不阻塞原来进程执行update升级包任务
            // Blocks the calling thread, here the download callback, until the updater exits.
            updaterProcess.WaitForExit(); // 等待进程结束（即等待更新任务完成）

        }



        public static void UpdateXML(string xmlFilePath, UpdateListInfo uli)
        {
            MessageBox.Show(serverXMLObj == null ?  "null" : "False");

            try
            {
                XmlSerializer xs = new XmlSerializer(typeof(UpdateListInfo));
                // FileMode.Create truncates the target, so the given manifest fully replaces the
                // local file.
                FileStream fs = new FileStream(xmlFilePath, FileMode.Create, FileAccess.Write);
                xs.Serialize(fs, uli);

                fs.Dispose();
                fs.Close();

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        }

        /// <summary>
        /// Recursively deletes every file and subfolder but keeps dirPath itself; the path is
        /// trimmed first. The first exception, such as a locked file, ends the whole pass and
        /// leaves the remaining entries.
        /// </summary>
        public static void DeleteDir(string dirPath)
        {
            try
            {
                string path = dirPath.Trim();
                if (Directory.Exists(path))
                {
                    string[] dirs = Directory.GetDirectories(path);
                    string[] files = Directory.GetFiles(path);
                    foreach (string item in files)
                    {
                        File.Delete(item);
                    }
                    foreach (string item in dirs)
                    {
                        // The child must be emptied first because the non-recursive
                        // Directory.Delete fails on a folder that still has content.
                        DeleteDir(item);
                        Directory.Delete(item);
                    }
                }
            }
            catch (Exception)
            {
            }


        }


    }
}
