using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Xml.Serialization;
using Zennolio.Module.AutoUpdate.Lib;
using FileInfo = Zennolio.Module.AutoUpdate.Lib.FileInfo;

namespace Zennolio.Module.AutoUpdate
{
    /// <summary>
    /// 自动更新程序 -- started by Updater.StartUpdateUpdate from a fresh folder with Base64 arguments:
    /// update, the program's exe name, that folder, the program's folder, the message, UpdatePath.
    /// It shows the message, closes the program, fetches every file of the server's update.xml
    /// into the fresh folder, puts them into the program's folder, writes the server's update.xml
    /// as the local one, and starts the program again.
    /// </summary>
    public static class AutoUpdater
    {
        public static int Main(string[] args)
        {
            if (args.Length < 6 || args[0] != "update")
                return 1;
            string[] values = new string[5];
            for (int i = 0; i < 5; i++)
                values[i] = Encoding.UTF8.GetString(Convert.FromBase64String(args[i + 1]));
            string exeName = values[0], updateFolder = values[1], appRoot = values[2], updatePath = values[4];

            Console.WriteLine(values[3]);
            foreach (Process running in Process.GetProcessesByName(exeName))
            {
                running.Kill();
                running.WaitForExit();
            }
            Update(updateFolder, appRoot, updatePath);
            Process.Start(new ProcessStartInfo(Path.Combine(appRoot, exeName + ".exe")) { WorkingDirectory = appRoot });
            return 0;
        }

        /// <summary>Fetches the server's list and files, puts them into appRoot and rewrites its update.xml.</summary>
        public static void Update(string updateFolder, string appRoot, string updatePath)
        {
            using (HttpClient client = new HttpClient())
            {
                byte[] listXml = client.GetByteArrayAsync(updatePath + "/update.xml").Result;
                UpdateListInfo list = (UpdateListInfo)new XmlSerializer(typeof(UpdateListInfo)).Deserialize(new MemoryStream(listXml));
                foreach (FileInfo file in list.ListFileInfo)
                {
                    string downloaded = Path.Combine(updateFolder, file.FileName);
                    Directory.CreateDirectory(Path.GetDirectoryName(downloaded));
                    File.WriteAllBytes(downloaded, client.GetByteArrayAsync(updatePath + "/" + file.FileName.Replace('\\', '/')).Result);
                    string target = Path.Combine(appRoot, file.FileName);
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.Copy(downloaded, target, true);
                }
                File.WriteAllBytes(Path.Combine(appRoot, "update.xml"), listXml);
            }
        }
    }
}
