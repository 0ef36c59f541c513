extern alias WebDisk;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Xunit;
using Zennolio.Common;
using Zennolio.Common.Model;
using WebDisk::VELRINIX.OnlinePreview;
using WebDisk::VELRINIX.OnlinePreview.Service.rar;
using WebDisk::Zennolio.Module.WebDisk.ViewModel;

namespace Zennolio.Tests
{
    public class WebDiskTests
    {
        /// <summary>The view model of a signed-in user whose web disk holds the files named ("x/" is a folder).</summary>
        private static WebDiskViewModel SignedIn(string user, params string[] files)
        {
            ActivatorLocator.Use();
            string root = Path.Combine(Portal.Server.Root, "webdisk", user);
            if (Directory.Exists(root))
                Directory.Delete(root, true);
            foreach (string file in files)
            {
                // Each file gets its own relative path as content, which the download test checks;
                // names ending in "/" only make the folder.
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(root, file)));
                if (!file.EndsWith("/"))
                    File.WriteAllText(Path.Combine(root, file), file);
            }
            WebDiskViewModel vm = new WebDiskViewModel();
            // Published on ActivatorLocator's single aggregator, the one the locator returns for
            // every IEventAggregator request.
            ActivatorLocator.Events.GetEvent<LoginSuccessEvent>().Publish(new HQ_User { UserName = user });
            // An empty ID opens the user's root folder.
            vm.OpenFolder(new HQ_WebDiskFile { ID = "", IsFolder = true });
            return vm;
        }

        private static string[] Names(WebDiskViewModel vm)
        {
            return vm.ListHQ_WebDiskFile.Select(a => a.Name).ToArray();
        }

        [Fact]
        public void AFolderIsListedByPageAndByType()
        {
            // The root holds 52 entries: the docs folder, f00 to f49 and p.png. At 50 per page
            // that is 2 pages; folders come first, so page 0 holds docs and f00 to f48.
            WebDiskViewModel vm = SignedIn("pages", Enumerable.Range(0, 50).Select(i => "f" + i.ToString("00") + ".txt").Concat(new[] { "p.png", "docs/q.jpg" }).ToArray());
            Assert.Equal(2, vm.PageCount);
            Assert.Equal(new[] { "docs", "f00.txt" }, Names(vm).Take(2));
            // Pages are numbered from 0: page "1" holds the last two entries, f49.txt and p.png.
            vm.PageCommand.Execute("1");
            Assert.Equal(new[] { "f49.txt", "p.png" }, Names(vm));

            // The image filter reaches into subfolders (q.jpg lies in docs) and its result fits on
            // one page.
            vm.FilterCommand.Execute("image");
            Assert.Equal(new[] { "p.png", "q.jpg" }, Names(vm));
            Assert.Equal(1, vm.PageCount);
        }

        [Fact]
        public void ASearchFindsNamesInEveryFolder()
        {
            WebDiskViewModel vm = SignedIn("search", "Notes.txt", "a/b/notes.doc", "other.txt");
            vm.ObjectEntity.Name = "note";
            // The search matches "note" without regard to case and at any folder depth, and skips
            // other.txt.
            vm.SearchCommand.Execute(null);
            Assert.Equal(new[] { "Notes.txt", "notes.doc" }, Names(vm));
        }

        [Fact]
        public void AFolderIsCreatedRenamedMarkedMovedAndDeleted()
        {
            WebDiskViewModel vm = SignedIn("edit", "docs/");
            // The new folder is the first list entry until LostFocus commits its name; the list
            // then sorts docs before new.
            vm.NewFolderCommand.Execute(null);
            HQ_WebDiskFile temp = vm.ListHQ_WebDiskFile.First();
            temp.Name = "new";
            vm.LostFocus(temp);
            Assert.Equal(new[] { "docs", "new" }, Names(vm));

            vm.ReName("edit/new", "plans");
            HQ_WebDiskFile plans = vm.ListHQ_WebDiskFile.Single(a => a.Name == "plans");
            // The collected mark survives the reload by LoadFiles.
            vm.Collection(new[] { plans }.ToList());
            vm.LoadFiles();
            Assert.True(vm.ListHQ_WebDiskFile.Single(a => a.Name == "plans").IsCollection);

            vm.ListHQ_WebDiskFile.Single(a => a.Name == "plans").IsSelect = true;
            // LoadFolders leaves the selected folder out of the move targets, listing only the
            // root entry and docs.
            vm.LoadFolders();
            Assert.Equal(new[] { "全部文件", "docs" }, vm.ListFolder.Select(a => a.Name));
            vm.Move(vm.ListHQ_WebDiskFile.Where(a => a.IsSelect).ToList(), "edit/docs");
            Assert.Equal(new[] { "docs" }, Names(vm));

            vm.OpenWebDiskFolderCommand.Execute(vm.ListHQ_WebDiskFile.Single());
            // The path shows the root entry and docs; the moved folder's ParentID is the target
            // path, and it keeps its collected mark.
            Assert.Equal(new[] { "全部文件", "docs" }, vm.ListFolderPath.Select(a => a.Name));
            HQ_WebDiskFile moved = vm.ListHQ_WebDiskFile.Single();
            Assert.Equal("edit/docs", moved.ParentID);
            Assert.True(moved.IsCollection);
            // After removal, the reload finds docs empty.
            vm.RemoveFiles(vm.ListHQ_WebDiskFile.ToList());
            vm.LoadFiles();
            Assert.Empty(vm.ListHQ_WebDiskFile);
        }

        [Fact]
        public void AFileIsDownloadedWithItsBytes()
        {
            WebDiskViewModel vm = SignedIn("bytes", "a/readme.txt");
            string folder = Path.Combine(Path.GetTempPath(), "webdisk-download");
            new WebDisk::Zennolio.Module.WebDisk.Utils.Utils().SetFileDownloadPath(folder);
            vm.OpenFolder(vm.ListHQ_WebDiskFile.Single());
            WebDisk::Zennolio.Module.WebDisk.Custom.FileTransfer transfer = vm.DownLoad(vm.ListHQ_WebDiskFile.Single());
            // The downloaded file holds its relative path, as SignedIn wrote it, and the returned
            // transfer is the first in ListFileTransfer.
            Assert.Equal("a/readme.txt", File.ReadAllText(Path.Combine(folder, "readme.txt")));
            Assert.Same(transfer, vm.ListFileTransfer.First());
            // A picture at an address comes back with its bytes alone.
            Assert.Equal(File.ReadAllBytes(Path.Combine(Portal.Server.Root, "AppFiles", "1.png")), WebDisk::Zennolio.Module.WebDisk.Utils.Utils.BitmapToBytes(Portal.Address + "AppFiles/1.png"));
        }
    
        /// <summary>The tree as "name(children)" text, folders with their children.</summary>
        private static string Tree(List<FileModel> list)
        {
            // A folder with a null Children list prints as "name()".
            return string.Join(",", list.Select(a => a.Name + (a.IsDirectory ? "(" + Tree(a.Children ?? new List<FileModel>()) + ")" : "")));
        }

        [Fact]
        public void AZipIsListedAsATreeAndOneEntryIsExtractedWithProgress()
        {
            string folder = Path.Combine(Path.GetTempPath(), "webdisk-zip");
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
            Directory.CreateDirectory(folder);
            string archive = Path.Combine(folder, "sample.zip");
            using (ZipArchive zip = ZipFile.Open(archive, ZipArchiveMode.Create))
            {
                // Directory entries end in "/"; "docs/docs/" and "docs/img/img" share their parent
                // folder's name; each file holds 5000 'x'.
                foreach (string name in new[] { "docs/", "docs/img/", "docs/img/a.txt", "docs/readme.txt", "top.txt", "docs/docs/", "docs/img/img" })
                {
                    using (StreamWriter writer = new StreamWriter(zip.CreateEntry(name).Open()))
                        writer.Write(name.EndsWith("/") ? "" : new string('x', 5000));
                }
            }
            var zipClass = new WebDisk::VELRINIX.OnlinePreview.Service.zip.zipClass();
            List<FileModel> list = zipClass.List(archive);
            // Within each folder the tree keeps entry order, and directory entries become the
            // folders rather than extra items.
            Assert.Equal("docs(img(a.txt,img),readme.txt,docs()),top.txt", Tree(list));
            // A folder or file named as its parent folder keeps that parent as its path.
            Assert.Equal("docs/", list[0].Children[2].Path);
            Assert.Equal("docs/img/", list[0].Children[0].Children[1].Path);

            List<double> progress = new List<double>();
            // The entry is named with backslashes and the target ends in one, yet the file is read
            // back under "docs/readme.txt" within it.
            string into = Path.Combine(folder, "out") + "\\";
            zipClass.Extract(archive, into, "docs\\readme.txt", (name, percent) => progress.Add(percent));
            Assert.Equal(5000, File.ReadAllText(into + "docs/readme.txt").Length);
            Assert.Equal(100, progress.Last());
            // Progress ends at 100 and never reports the same percentage twice.
            Assert.Equal(progress.Distinct().Count(), progress.Count);
        }

        [Fact]
        public void ARarIsListedAsATreeAndOneEntryIsExtractedWithProgress()
        {
            string archive = Path.Combine(System.AppContext.BaseDirectory, "data", "sample.rar");
            RarDecompress rar = new RarDecompress();
            List<FileModel> list = rar.List(archive);
            Assert.Equal("docs(readme.txt,img(a.txt)),top.txt", Tree(list));
            FileModel nested = list[0].Children[1].Children[0];
            Assert.Equal("docs/img/", nested.Path);
            // The nested a.txt has docs/img/ as its path and an ID different from readme.txt's.
            Assert.NotEqual(list[0].Children[0].ID, nested.ID);

            string folder = Path.Combine(Path.GetTempPath(), "webdisk-rar");
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
            List<double> progress = new List<double>();
            rar.Extract(archive, Path.Combine(folder, "x"), "docs\\readme.txt", (name, percent) => progress.Add(percent));
            // The entry lands under the parent of the target given, with "x" not in its path, and
            // only the named entry is written: top.txt is absent.
            Assert.Equal("hello rar", File.ReadAllText(Path.Combine(folder, "docs", "readme.txt")));
            Assert.False(File.Exists(Path.Combine(folder, "top.txt")));
            Assert.Equal(100, progress.Last());
        }
    }
}
