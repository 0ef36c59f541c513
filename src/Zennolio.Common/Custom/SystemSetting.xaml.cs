/*
 * Shows and saves the program's settings window. On load it reads flags and a download folder from
 * the appSettings section of the executable's configuration file. It sets the auto-start box from
 * whether a shortcut sits in the user's Startup folder. Confirming writes each flag back, copies
 * or deletes that shortcut, and stores the folder, while browsing and resetting store the folder
 * at once. When no folder is stored, one is made on the fixed drive with the most free space,
 * found through a WMI query of logical disks.
 */
using Zennolio.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Configuration;
using WinForm = System.Windows.Forms;
using Microsoft.Win32;
using System.Text;

namespace Zennolio.Common.Custom
{
    /// <summary>
    /// 系统设置界面
    /// </summary>
    public partial class SystemSetting : Window
    {
        public SystemSetting()
        {
            InitializeComponent();
            // Handlers are attached after InitializeComponent, which creates btnUpdate and
            // btnCancel; before it those fields are null.
            this.Loaded += new RoutedEventHandler(SystemSetting_Loaded);
            btnUpdate.Click += new RoutedEventHandler(btnUpdate_Click);
            btnCancel.Click += new RoutedEventHandler(btnCancel_Click);
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closing ends the window, whereas confirming only hides it.
            this.Close();
        }

        /// <summary>
        /// 单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove lets the window be moved by dragging anywhere on it; WPF allows it only
            // while the left button is down and throws otherwise.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        /// <summary>
        /// 确定按钮，保存设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            // bool.ToString writes "True" or "False", the same text bool.Parse reads back in
            // SystemSetting_Loaded. Each ChangeConfiguration call opens and saves the file on its
            // own, so confirming performs several separate saves.
            ChangeConfiguration("IsMinTaskbar", radioMin.IsChecked.Value.ToString());
            ChangeConfiguration("IsAutoUpdate", checkboxAutoUpdate.IsChecked.Value.ToString());
            ChangeConfiguration("IsShowTop", checkboxShowTop.IsChecked.Value.ToString());

            // The shortcut is copied or removed before IsAutoStart is saved. Load ignores
            // IsAutoStart and checks the shortcut itself, so the file on disk decides what the box
            // shows next time.
            if (checkboxAutoStart.IsChecked.Value)
            {
                AutoOpen();
            }
            else
            {
                CloseAutoOpen();
            }

            ChangeConfiguration("IsAutoStart", checkboxAutoStart.IsChecked.Value.ToString());

            // An empty box leaves the stored folder unchanged, while the settings saved above
            // still stand.
            if (string.IsNullOrEmpty(this.txtDownloadPath.Text))
            {
                MessageAlert alert = new MessageAlert(0, "操作提示", "路径不允许为空，请重新选择！");
            }
            else
            {
                SetFileDownloadPath(this.txtDownloadPath.Text.Trim());
            }

            // The window is hidden rather than closed, so this instance and its control state
            // remain.
            this.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 界面加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void SystemSetting_Loaded(object sender, RoutedEventArgs e)
        {
            // A missing key makes GetUriByKey return an empty string, which falls back to "false".
            // Any stored text other than true or false, in any letter case, makes bool.Parse
            // throw.
            string isMinWay = string.IsNullOrEmpty(GetUriByKey("IsMinTaskbar")) ? "false" : GetUriByKey("IsMinTaskbar");

            this.radioMin.IsChecked = bool.Parse(isMinWay);

            // The two radio buttons always start opposite to each other.
            this.radioExit.IsChecked = !this.radioMin.IsChecked;

            string isUpdate = string.IsNullOrEmpty(GetUriByKey("IsAutoUpdate")) ? "false" : GetUriByKey("IsAutoUpdate");

            string isShowTop = string.IsNullOrEmpty(GetUriByKey("IsShowTop")) ? "false" : GetUriByKey("IsShowTop");

            // The box reflects whether the shortcut exists in the Startup folder, not the stored
            // IsAutoStart value.
            this.checkboxAutoStart.IsChecked = IsLnkExist();

            this.checkboxAutoUpdate.IsChecked = bool.Parse(isUpdate);

            this.checkboxShowTop.IsChecked = bool.Parse(isShowTop);

            // With no stored folder a default is chosen, saved and then read back. If no fixed
            // drive is found nothing is saved and the box stays empty.
            if (string.IsNullOrEmpty(GetFileDownloadPath()))
            {
                SetFileDownloadPath();
            }

            this.txtDownloadPath.Text = GetFileDownloadPath();
        }

        /// <summary>
        /// 重置按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btnReset_Click(object sender, RoutedEventArgs e)
        {
            // Reset stores the default folder straight away, without waiting for the confirm
            // button.
            SetFileDownloadPath();
            this.txtDownloadPath.Text = GetFileDownloadPath();
        }

        /// <summary>
        /// 浏览按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btnBrowse_Click(object sender, RoutedEventArgs e)
        {
            WinForm.FolderBrowserDialog folder = new WinForm.FolderBrowserDialog();

            WinForm.DialogResult result = folder.ShowDialog();

            // Only Cancel aborts; any other result uses the selected folder, which is stored at
            // once as well as shown.
            if (result == WinForm.DialogResult.Cancel)
            {
                return;
            }
            else
            {
                string path = folder.SelectedPath.Trim();
                if (string.IsNullOrEmpty(path))
                {
                    WinForm.MessageBox.Show("路径不允许为空，请重新选择");
                }
                else
                {
                    this.txtDownloadPath.Text = path;
                    SetFileDownloadPath(path);
                }
            }
        }

        /// <summary>
        /// 修改配置文件的Key+Value
        /// </summary>
        /// <param name="Key"></param>
        /// <param name="Value"></param>
        public static void ChangeConfiguration(string Key, string Value)
        {
            try
            {
                // ConfigurationUserLevel.None opens the configuration file belonging to the
                // executable itself, not a per-user file. Because it is reopened on every call, a
                // later GetUriByKey sees this save.
                Configuration cfg = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                // The key is removed and then added again so that it ends up holding only the new
                // value. Saving with Minimal writes only properties that differ from inherited
                // values.
                AppSettingsSection app = (AppSettingsSection)cfg.GetSection("appSettings");
                //删除元素
                app.Settings.Remove(Key);
                //添加元素
                app.Settings.Add(Key, Value);
                //保存Xml
                cfg.Save(ConfigurationSaveMode.Minimal);
            }
            catch (Exception exc)
            {
                // Nothing was saved, so the user is told rather than left to think it was.
                new MessageAlert(0, "操作提示", "设置保存失败：" + exc.Message).ShowDialog();
            }
        }

        /// <summary>
        /// 读取配置
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string GetUriByKey(string key)
        {
            try
            {
                Configuration cfg = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                AppSettingsSection app = (AppSettingsSection)cfg.GetSection("appSettings");
                // For a missing key Settings[key] is null, and reading Value throws into the
                // catch. Callers therefore get an empty string both for an absent key and for a
                // failed read.
                return app.Settings[key].Value;
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// 自启动
        /// </summary>
        public static void AutoOpen()
        {
            try
            {
                // getStartPath returns null when the folder could not be worked out; the method
                // then does nothing.
                string startUpPath = getStartPath();
                if (startUpPath != null)
                {
                    //如果快捷方式存在
                    string AppUrl = Environment.CurrentDirectory + @"\Zennolio.exe.lnk";
                    // The shortcut is taken from the current working directory, which may differ
                    // from the executable's folder. If no shortcut is there, nothing is copied and
                    // no message appears; an existing copy is overwritten.
                    if (File.Exists(AppUrl))
                    {
                        //复制到启动目录中
                        File.Copy(AppUrl, startUpPath + @"\Zennolio.exe.lnk", true);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 取消自启动
        /// </summary>
        public static void CloseAutoOpen()
        {
            try
            {
                string startUpPath = getStartPath();
                if (startUpPath != null)
                {
                    string startupCutUrl = startUpPath + @"\Zennolio.exe.lnk";
                    // Once this shortcut is gone, IsLnkExist reports auto-start as off on the next
                    // load.
                    if (File.Exists(startupCutUrl))
                    {
                        //删除快捷方式
                        File.Delete(startupCutUrl);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 获取当前用户的启动目录
        /// </summary>
        /// <returns></returns>
        public static string getStartPath()
        {
            // startPath stays null if the registry read throws; the error is shown and null is
            // returned.
            string startPath = null;
            try
            {
                //获取操作系统的版本
                RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\Windows NT\\CurrentVersion");
                // ProductName is matched by substring. "Microsoft Windows XP" takes the first
                // branch, any name containing "Server" or "Windows 7" the second, and "Windows 10
                // Pro" falls to the shell's own Startup folder. The first two branches build fixed
                // paths on drive C: from the user name.
                string osString = key.GetValue("ProductName").ToString();
                string userName = System.Environment.UserName;
                //设置操作路径
                if (osString.Contains("XP"))
                {
                    //XP系统
                    startPath = @"C:\Documents and Settings\" + userName + "\\「开始」菜单" + @"\程序\启动";
                }
                else if (osString.Contains("Server") || osString.Contains("Windows 7"))
                {
                    //win7 Server系统
                    startPath = @"C:\Users\" + userName + @"\AppData\Roaming\Microsoft\Windows\Start Menu\Programs\Startup";
                }
                else
                {
                    startPath = Environment.GetFolderPath(Environment.SpecialFolder.Startup);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            return startPath;
        }

        #region 自动启动多余方法
        private bool IsLnkExist()
        {
            bool returnValue = false;
            // Concatenation treats a null from getStartPath as empty, so the check becomes
            // "\Zennolio.exe.lnk" at the root of the current drive.
            string startupPath = getStartPath() + @"\Zennolio.exe.lnk";
            if (File.Exists(startupPath))
                returnValue = true;
            return returnValue;
        }

        /// <summary>
        /// These two methods keep the program's entry under the machine-wide Run registry key
        /// instead of using a shortcut file.
        /// </summary>
        public static void AutoOpenOld()
        {
            StringBuilder path = new StringBuilder();
            path.Append(AppDomain.CurrentDomain.BaseDirectory + "Zennolio.exe");
            RegistryKey local = Registry.LocalMachine;

            // Passing true opens the key writable. A null result or a refused write throws at
            // SetValue, inside the try, and lands in the catch.
            RegistryKey runKey = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run", true);

            try
            {
                runKey.SetValue("Zennolio", path);
                local.Close();
            }
            catch (Exception)
            {
                MessageAlert alert = new MessageAlert(0, "开机启动", "对不起，您的杀毒软件屏蔽了该操作！");
            }

        }

        public static void CloseAutoOpenOld()
        {
            RegistryKey local = Registry.LocalMachine;
            // CreateSubKey opens the Run key for writing and creates it if absent.
            RegistryKey runKey = local.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run");
            try
            {
                string[] runList = runKey.GetValueNames();
                // Each name is deleted only when it is listed, so DeleteValue is never asked for a
                // missing value.
                if (runList.Where(a => a == "Zennolio").Count() > 0)
                {
                    runKey.DeleteValue("Zennolio");
                }
                if (runList.Where(a => a == "陕西教育人人通综合服务平台").Count() > 0)
                {
                    runKey.DeleteValue("陕西教育人人通综合服务平台");
                }
                local.Close();
            }
            catch (Exception)
            {
                MessageAlert alert = new MessageAlert(0, "取消开机启动", "对不起，您的杀毒软件屏蔽了该操作！");
            }
        }

        #endregion

        /// <summary>
        /// 注册表Key是否存在
        /// </summary>
        /// <returns></returns>
        private bool IsRegeditKeyExist()
        {
            // The key is opened read-only, and the method returns true at the first of the two
            // entry names it finds.
            RegistryKey local = Registry.LocalMachine;
            RegistryKey runKey = local.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run");
            string[] runList = runKey.GetValueNames();
            foreach (var item in runList)
            {
                if (item == "Zennolio" || item == "陕西教育人人通综合服务平台")
                {
                    local.Close();
                    return true;
                }
            }
            local.Close();
            return false;
        }

        #region 更新下载配置路径

        public void SetFileDownloadPath(string fileDownloadPath)
        {
            // CreateDirectory also makes any missing parent folders. Its exceptions for a bad or
            // forbidden path are not caught here, so they reach the caller before anything is
            // saved.
            if (!Directory.Exists(fileDownloadPath))
            {
                Directory.CreateDirectory(fileDownloadPath);
            }
            ChangeConfiguration("FileDownloadPath", fileDownloadPath);
        }

        public string GetFileDownloadPath()
        {
            return GetUriByKey("FileDownloadPath");
        }

        public void SetFileDownloadPath()
        {
            try
            {
                // A null or empty list, from a failed query or from no fixed drives, leaves the
                // stored folder as it was.
                List<HardDiskPartition> childrenList = GetDiskListInfo();
                if (childrenList !=null && childrenList.Count > 0)
                {
                    // The partition with the most free space wins. With C: at 20.5 and D: at 120,
                    // the result is "D:\JalnenorFileDownload". DeviceID has no trailing backslash,
                    // so one is added.
                    HardDiskPartition model = childrenList.OrderByDescending(a => a.FreeSpace).First();
                    SetFileDownloadPath(model.PartitionName + @"\SneducloudFileDownload");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            } 
        }

        /// <summary>
        /// 磁盘可用空间
        /// </summary>
        /// <returns></returns>
        private List<HardDiskPartition> GetDiskListInfo()
        {
            List<HardDiskPartition> ChildrenList = null;
            try
            {
                // Win32_LogicalDisk yields one object per logical drive, including removable,
                // network and optical drives, which are skipped below.
                SelectQuery query = new SelectQuery("select * from win32_logicaldisk");

                ManagementObjectSearcher searcher = new ManagementObjectSearcher(query);

                ManagementObjectCollection disks = searcher.Get();

                if (disks != null && disks.Count > 0)
                {
                    ChildrenList = new List<HardDiskPartition>();
                    HardDiskPartition hard = null;
                    foreach (ManagementObject mo in disks)
                    {
                        // System.IO.DriveType.Fixed has the same value WMI reports for local
                        // disks, so only local hard-disk partitions pass.
                        int drivetype = Convert.ToInt32(mo["DriveType"]);
                        //判断是否为固定磁盘
                        if (drivetype != Convert.ToInt32(DriveType.Fixed))
                        {
                            continue;
                        }
                        hard = new HardDiskPartition();
                        //磁盘可用空间GB
                        hard.FreeSpace = Convert.ToDouble(mo["FreeSpace"]) / (1024 * 1024 * 1024);
                        //磁盘分区大小GB
                        hard.SumSpace = Convert.ToDouble(mo["Size"]) / (1024 * 1024 * 1024);
                        //分区名称
                        hard.PartitionName = mo["DeviceID"].ToString();

                        ChildrenList.Add(hard);
                    }
                }
            }
            catch (Exception)
            {

            }
            // Null comes back when the query throws or returns nothing. An empty list comes back
            // when no drive is fixed.
            return ChildrenList;
        }

        #endregion
    }

}
