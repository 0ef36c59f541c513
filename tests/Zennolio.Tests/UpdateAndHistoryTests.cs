extern alias AutoUpdaterExe;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Xunit;
using Zennolio.Module.AutoUpdate;
using Zennolio.Module.AutoUpdate.Lib;
using Zennolio.Module.VersionHistory.ViewModel;
using FileInfo = Zennolio.Module.AutoUpdate.Lib.FileInfo;

namespace Zennolio.Tests
{
    public class UpdateAndHistoryTests
    {
        /// <summary>
        /// The trailing '/' is trimmed so GetDirectoryName gives the parent of the application
        /// folder, where Update sits beside it.
        /// </summary>
        private static readonly string AppRoot = AppContext.BaseDirectory.TrimEnd('/');
        private static readonly string UpdateRoot = Path.Combine(Path.GetDirectoryName(AppRoot), "Update");

        /// <summary>Stands a script in for Modules/AutoUpdater.exe that records the arguments it is started with.</summary>
        private static void FakeAutoUpdater()
        {
            string modules = Path.Combine(AppRoot, "Modules");
            Directory.CreateDirectory(modules);
            string script = Path.Combine(modules, "AutoUpdater.exe");
            File.WriteAllText(script, "#!/bin/sh\necho \"$@\" > args.txt\n");
            File.SetUnixFileMode(script, (UnixFileMode)0x1ED);
            // An Update folder left by a previous run is removed so an old args.txt cannot satisfy
            // WaitForArguments.
            if (Directory.Exists(UpdateRoot))
                Directory.Delete(UpdateRoot, true);
        }

        /// <summary>
        /// Polls every 100 ms, seconds × 10 times, for a non-empty args.txt anywhere under Update;
        /// returns null when none appears, which makes the caller's Split throw and the test fail.
        /// </summary>
        private static string WaitForArguments(int seconds)
        {
            for (int i = 0; i < seconds * 10; i++)
            {
                string args = Directory.Exists(UpdateRoot) ? Directory.GetFiles(UpdateRoot, "args.txt", SearchOption.AllDirectories).FirstOrDefault() : null;
                if (args != null && File.ReadAllText(args).Length > 0)
                    return File.ReadAllText(args).Trim();
                Thread.Sleep(100);
            }
            return null;
        }

        [Fact]
        public void ANewerVersionStartsAutoUpdaterWithItsArguments()
        {
            // CheckUpdateStatus's download callback reaches WPF, so the test starts from the update it decides on.
            FakeAutoUpdater();
            Updater.UpdatePath = Portal.Address + "update";
            Updater.OldVersion = "1.0.0";
            Updater.NewVersion = "1.0.1";
            Updater.StartUpdateUpdate("版本历史更新");

            string[] args = WaitForArguments(10).Split(' ');
            Assert.Equal("update", args[0]);
            // After the first word each argument is Base64 of UTF-8 text: process name, a path
            // under Update, the application root, the message with new and old versions, and the
            // update address.
            string[] decoded = args.Skip(1).Select(a => Encoding.UTF8.GetString(Convert.FromBase64String(a))).ToArray();
            Assert.Equal("testhost", decoded[0]);
            Assert.StartsWith(UpdateRoot, decoded[1]);
            Assert.Equal(AppRoot, decoded[2]);
            Assert.StartsWith("发现新版本 1.0.1(当前版本1.0.0)", decoded[3]);
            Assert.Equal(Portal.Address + "update", decoded[4]);
        }

        [Fact]
        public void TheUpdateListHoldsNewAndChangedFiles()
        {
            UpdateListInfo client = new UpdateListInfo { MainAppVersion = "1", ListFileInfo = new List<FileInfo> { new FileInfo { FileName = "a", FileVersion = "1" }, new FileInfo { FileName = "b", FileVersion = "1" } } };
            UpdateListInfo server = new UpdateListInfo { MainAppVersion = "2", ListFileInfo = new List<FileInfo> { new FileInfo { FileName = "a", FileVersion = "1" }, new FileInfo { FileName = "b", FileVersion = "2" }, new FileInfo { FileName = "c", FileVersion = "1" } } };
            // File a has the same version on both sides and is left out; b changed version and c
            // is new.
            Assert.Equal(new[] { "b", "c" }, Updater.DiffXMLGetUpdateList(client, server).Select(f => f.FileName));
            server.MainAppVersion = "1";
            // With equal main versions the list is empty even though the files differ.
            Assert.Empty(Updater.DiffXMLGetUpdateList(client, server));
        }

        [Fact]
        public void AutoUpdaterPutsTheListedFilesInPlaceAndRewritesTheLocalList()
        {
            Assert.NotNull(Portal.Server);
            string app = Directory.CreateTempSubdirectory().FullName, fresh = Directory.CreateTempSubdirectory().FullName;
            // Run with two empty temporary folders; afterwards the application folder holds
            // UpdateNotes.txt and an update.xml carrying the server's main version.
            AutoUpdaterExe::Zennolio.Module.AutoUpdate.AutoUpdater.Update(fresh, app, Portal.Address + "update");
            Assert.StartsWith("1.0.1", File.ReadAllText(Path.Combine(app, "UpdateNotes.txt")));
            Assert.Contains("<MainAppVersion>1.0.1</MainAppVersion>", File.ReadAllText(Path.Combine(app, "update.xml")));
        }

        [Fact]
        public void VersionHistoryReadsTheShippedFile()
        {
            // The constructor's missing-file alert is WPF, so the reader runs on an instance made without it.
            var vm = (VersionHistoryViewModel)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(VersionHistoryViewModel));
            // Without the constructor listHistory is unset, so it is created here before XMLread
            // adds to it.
            vm.listHistory = new List<Zennolio.Module.VersionHistory.VersionHistoryModel>();
            vm.XMLread(Path.Combine(AppContext.BaseDirectory, "VersionHistory.xml"));

            Assert.Equal(13, vm.listHistory.Count);
            Assert.Equal("V1.0.0.3", vm.listHistory[2].Version);
            Assert.Equal(3, vm.listHistory[2].Child.Count);
            Assert.False(vm.listHistory[2].Child[1].IsExpansion);
            string nl = Environment.NewLine;
            Assert.Equal("更新内容如下;" + nl + "1.登录功能设计完成;" + nl + "2.登录逻辑统一采用Oauth验证流程;", vm.listHistory[2].Child[0].VersionRemark);
            // VersionRemarkParse turns "a:\r\n b;" into "a;", a newline and "b;": the colon
            // becomes a semicolon and the line break with the space after it becomes one
            // Environment.NewLine.
            Assert.Equal("a;" + nl + "b;", vm.VersionRemarkParse("a:\r\n b;"));
        }
    }
}
