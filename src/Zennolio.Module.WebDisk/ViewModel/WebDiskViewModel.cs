/*
 * Keeps the signed-in user's web disk listing in step with the SOAP service. Most commands run
 * inside Call, which turns any exception into a MessageAlert, open a short-lived client, send the
 * change and then reload the page through LoadFiles. The current folder, type filter, search text
 * in ObjectEntity.Name and PageIndex together pick that page. LoadFiles fills
 * ListOriginalHQ_WebDiskFile and the shown copy, clears select-all and recomputes PageCount.
 * Downloads write the whole file into the download folder and are recorded at the top of
 * ListFileTransfer.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Zennolio.Common;
using Zennolio.Common.BaseClasses;
using Zennolio.Common.Custom;
using Zennolio.Common.Model;
using Zennolio.Module.WebDisk.Custom;
using Zennolio.Module.WebDisk.UtilsWebDiskService;
using Zennolio.Module.WebDisk.Views;

namespace Zennolio.Module.WebDisk.ViewModel
{
    /// <summary>
    /// 网盘 -- one view model for the web disk button, window and alert: the signed-in user's files
    /// by folder, page, type and name, and the commands that change them through the service.
    /// ObjectEntity.Name holds the search text.
    /// </summary>
    public class WebDiskViewModel : ViewModelBase<HQ_WebDiskFile>
    {
        public static WebDiskViewModel DiskInstance;

        /// <summary>
        /// Rows per page; with 120 matching files PageCount is (120 + 49) / 50 = 3.
        /// </summary>
        public const int PageSize = 50;

        /// <summary>
        /// The bound collections are created once here; only ListOriginalHQ_WebDiskFile is later
        /// replaced by LoadFiles rather than refilled.
        /// </summary>
        public WebDiskViewModel()
        {
            ObjectEntity = new HQ_WebDiskFile();
            ListHQ_WebDiskFile = new ObservableCollection<HQ_WebDiskFile>();
            ListOriginalHQ_WebDiskFile = new List<HQ_WebDiskFile>();
            ListFolderPath = new ObservableCollection<HQ_WebDiskFile>();
            ListFolder = new ObservableCollection<HQ_WebDiskFile>();
            ListFileTransfer = new ObservableCollection<FileTransfer>();
            FolderID = "";
            FileType = "";
            PageIndex = 1;
            EventSubscribe();
        }

        protected override void EventSubscribe()
        {
            // UserName stays null until a login event arrives, and the listing, folder and create
            // calls all send it.
            eventAggregator.GetEvent<LoginSuccessEvent>().Subscribe(user => UserName = user.UserName);
            base.EventSubscribe();
        }

        public string UserName { get; set; }

        /// <summary>当前文件夹 ("" is the root)</summary>
        public string FolderID { get; set; }

        /// <summary>类型筛选 -- the extensions shown, joined by "、" ("" shows everything)</summary>
        public string FileType { get; set; }

        /// <summary>显示的文件</summary>
        public ObservableCollection<HQ_WebDiskFile> ListHQ_WebDiskFile { get; private set; }

        /// <summary>服务返回的文件 -- the page as the service gave it</summary>
        public List<HQ_WebDiskFile> ListOriginalHQ_WebDiskFile { get; private set; }

        /// <summary>路径 -- the root, then each folder down to the current one</summary>
        public ObservableCollection<HQ_WebDiskFile> ListFolderPath { get; private set; }

        /// <summary>可移动到的文件夹</summary>
        public ObservableCollection<HQ_WebDiskFile> ListFolder { get; private set; }

        /// <summary>传输列表</summary>
        public ObservableCollection<FileTransfer> ListFileTransfer { get; private set; }

        private HQ_WebDiskUser _webDiskUser;
        public HQ_WebDiskUser WebDiskUser
        {
            get { return _webDiskUser; }
            set { _webDiskUser = value; RaisePropertyChangedEvent("WebDiskUser"); }
        }

        private int _pageIndex;
        public int PageIndex
        {
            get { return _pageIndex; }
            set { _pageIndex = value; RaisePropertyChangedEvent("PageIndex"); }
        }

        /// <summary>
        /// Starts at 1, so the pager shows one page before any load.
        /// </summary>
        private int _pageCount = 1;
        public int PageCount
        {
            get { return _pageCount; }
            set { _pageCount = value; RaisePropertyChangedEvent("PageCount"); }
        }

        private bool _isSelectAll;
        /// <summary>全选 -- selects or clears every shown file</summary>
        public bool IsSelectAll
        {
            get { return _isSelectAll; }
            set
            {
                // Ticking or clearing the box sets IsSelect on every row currently shown, not on
                // other pages.
                _isSelectAll = value;
                foreach (HQ_WebDiskFile item in ListHQ_WebDiskFile)
                    item.IsSelect = value;
                RaisePropertyChangedEvent("IsSelectAll");
            }
        }

        private List<HQ_WebDiskFile> Selected
        {
            // Recomputed on each read, so commands take a snapshot. The unsaved "temp" row is left
            // out, so it is never sent to the service.
            get { return ListHQ_WebDiskFile.Where(a => a.IsSelect && a.ID != "temp").ToList(); }
        }

        /// <summary>打开网盘 -- the user's space and the root folder, in the web disk window</summary>
        public ICommand OpenWebDiskCommand
        {
            get
            {
                // The user's space is fetched first, then the root is listed, then the window
                // opens; if any step throws, Call shows the alert and the window does not open.
                return new DelegateCommand(() => Call(() =>
                {
                    // A new client is made for each call and disposed right after it.
                    using (WebSerWebDiskSoapClient client = OpenClient())
                        WebDiskUser = client.GetWebDiskUser(UserName);
                    OpenFolder(new HQ_WebDiskFile { ID = "", IsFolder = true });
                    new WebDiskWindow(this).Show();
                }));
            }
        }

        public ICommand SearchCommand
        {
            // Returns to page 1 so a search with fewer results never asks for a page beyond its
            // count.
            get { return new DelegateCommand(() => Call(() => { PageIndex = 1; LoadFiles(); })); }
        }

        /// <summary>类型筛选 -- image, doc, music, video, rar, or anything else for all files</summary>
        public ICommand FilterCommand
        {
            get { return new DelegateCommand<string>(type => Call(() => Filter(type))); }
        }

        /// <summary>翻页 -- +1 or -1</summary>
        public ICommand PageCommand
        {
            get
            {
                return new DelegateCommand<string>(step => Call(() =>
                {
                    // step arrives as "+1" or "-1"; on page 1, "-1" gives 0 and the range check
                    // drops it. Text that is not a number throws, and Call reports it.
                    int index = PageIndex + int.Parse(step);
                    if (index >= 1 && index <= PageCount)
                    {
                        PageIndex = index;
                        LoadFiles();
                    }
                }));
            }
        }

        /// <summary>打开 -- a folder is listed, a file is downloaded and previewed</summary>
        public ICommand OpenWebDiskFolderCommand
        {
            get { return new DelegateCommand<HQ_WebDiskFile>(file => Call(() => OpenFolder(file))); }
        }

        /// <summary>新建文件夹 -- an editable "temp" row; Enter in its name creates it (LostFocus)</summary>
        public ICommand NewFolderCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    // Only one new-folder row can exist at a time.
                    if (ListHQ_WebDiskFile.Any(a => a.ID == "temp"))
                        return;
                    // The placeholder belongs to the current folder and exists only locally until
                    // LostFocus creates it on the service.
                    HQ_WebDiskFile temp = new HQ_WebDiskFile { ID = "temp", Name = "新建文件夹", IsFolder = true, ParentID = FolderID, DateTime = DateTime.Now };
                    // Inserted at the top of both lists, so the raw page and the shown rows stay
                    // aligned.
                    ListOriginalHQ_WebDiskFile.Insert(0, temp);
                    ListHQ_WebDiskFile.Insert(0, temp);
                    temp.IsSelect = true;
                    // The same IsEdit = false that RenameCommand uses to open a name for editing.
                    temp.IsEdit = false;
                });
            }
        }

        /// <summary>重命名 -- the first selected file's name becomes editable; Enter calls ReName</summary>
        public ICommand RenameCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    // Only the first selected file is renamed, even when several are ticked.
                    HQ_WebDiskFile file = Selected.FirstOrDefault();
                    if (file != null)
                        file.IsEdit = false;
                });
            }
        }

        public ICommand DeleteCommand
        {
            get
            {
                return new DelegateCommand(() => Call(() =>
                {
                    // The selection is taken before the dialog opens, so the count in the question
                    // matches what gets removed.
                    List<HQ_WebDiskFile> files = Selected;
                    if (files.Count == 0)
                        return;
                    AlertWindow alert = new AlertWindow();
                    alert.UserName.Text = "确定要删除选中的" + files.Count + "个文件吗？";
                    alert.ShowDialog();
                    if (alert.YesBtnSelected)
                        RemoveFiles(files);
                }));
            }
        }

        /// <summary>移动到 -- lists the folders the selected files can go to</summary>
        public ICommand LoadFoldersCommand
        {
            get { return new DelegateCommand(() => Call(LoadFolders)); }
        }

        /// <summary>移动 -- the selected files into the folder given</summary>
        public ICommand MoveCommand
        {
            // A folder ID of "" moves the files to the root, the "全部文件" entry that LoadFolders
            // adds.
            get { return new DelegateCommand<HQ_WebDiskFile>(folder => Call(() => Move(Selected, folder.ID))); }
        }

        /// <summary>收藏 -- turns each selected file's favourite mark over</summary>
        public ICommand CollectionCommand
        {
            get { return new DelegateCommand(() => Call(() => Collection(Selected))); }
        }

        public ICommand DownLoadCommand
        {
            // Folders are skipped and files download one after another; an exception stops the
            // rest, because the whole loop runs inside one Call.
            get { return new DelegateCommand(() => Call(() => Selected.Where(a => !a.IsFolder).ToList().ForEach(a => DownLoad(a)))); }
        }

        /// <summary>打开下载目录 -- Explorer with the downloaded file selected</summary>
        public ICommand OpenDownLoadFolderCommand
        {
            // The path is quoted so that /select also works for paths containing spaces.
            get { return new DelegateCommand<FileTransfer>(transfer => Process.Start("explorer.exe", "/select,\"" + transfer.LocalPath + "\"")); }
        }

        /// <summary>删除传输记录 -- after asking, and the downloaded file too when ticked</summary>
        public ICommand DeleteDownLoadFileCommand
        {
            get
            {
                return new DelegateCommand<FileTransfer>(transfer =>
                {
                    // Visibility.Visible is passed to this dialog, whose isDeleteFile box is read
                    // after it closes.
                    AlertWindow alert = new AlertWindow(Visibility.Visible);
                    alert.UserName.Text = "确定要删除这条传输记录吗？";
                    alert.IsDeleteText.Text = "同时删除本地文件";
                    alert.ShowDialog();
                    if (!alert.YesBtnSelected)
                        return;
                    ListFileTransfer.Remove(transfer);
                    // IsChecked is a bool?, so null counts as unticked; a file already gone from
                    // disk is skipped.
                    if (alert.isDeleteFile.IsChecked == true && File.Exists(transfer.LocalPath))
                        File.Delete(transfer.LocalPath);
                });
            }
        }

        /// <summary>
        /// "doc" joins five extension groups with "、"; any other value clears the filter. The
        /// search text is cleared and the page reset so that only the filter applies.
        /// </summary>
        public void Filter(string type)
        {
            switch (type)
            {
                case "image": FileType = Utils.Utils.ext_image.ToString(); break;
                case "doc": FileType = string.Join("、", Utils.Utils.ext_text, Utils.Utils.ext_word, Utils.Utils.ext_xls, Utils.Utils.ext_ppt, Utils.Utils.ext_wps); break;
                case "music": FileType = Utils.Utils.ext_audio.ToString(); break;
                case "video": FileType = Utils.Utils.ext_vedio.ToString(); break;
                case "rar": FileType = Utils.Utils.ext_rar.ToString(); break;
                default: FileType = ""; break;
            }
            ObjectEntity.Name = "";
            PageIndex = 1;
            LoadFiles();
        }

        /// <summary>
        /// A file is downloaded first and then previewed from its local copy; only folders change
        /// the listing.
        /// </summary>
        public void OpenFolder(HQ_WebDiskFile file)
        {
            if (!file.IsFolder)
            {
                Preview(file, DownLoad(file).LocalPath);
                return;
            }
            // Entering a folder drops any filter, search text and page from the previous folder.
            FolderID = file.ID;
            FileType = "";
            ObjectEntity.Name = "";
            PageIndex = 1;
            LoadFiles();
            ListFolderPath.Clear();
            // The breadcrumb always starts with the root entry, whose ID "" lists the top level
            // again.
            ListFolderPath.Add(new HQ_WebDiskFile { ID = "", Name = "全部文件", IsFolder = true });
            // The root has no path to fetch, so the breadcrumb is complete.
            if (FolderID == "")
                return;
            using (WebSerWebDiskSoapClient client = OpenClient())
            {
                // "ID|Name|" of each folder from the root down ('|' cannot be in a name)
                string[] path = client.getFolderPath(FolderID, "").Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                // Pairs are read two at a time, and i + 1 < Length ignores an unpaired tail;
                // "a1|Docs|b2|Work|" gives Docs, then Work.
                for (int i = 0; i + 1 < path.Length; i += 2)
                    ListFolderPath.Add(new HQ_WebDiskFile { ID = path[i], Name = path[i + 1], IsFolder = true });
            }
        }

        /// <summary>
        /// 加载文件 -- the current page of the current folder; a type filter or a search text
        /// looks through all the user's files instead.
        /// </summary>
        public void LoadFiles()
        {
            int reCount;
            DataTable table;
            using (WebSerWebDiskSoapClient client = OpenClient())
                table = client.GetAllFile(out reCount, new PageInfo { PageIndex = PageIndex, PageSize = PageSize }, FolderID, UserName, FileType, ObjectEntity.Name ?? "");
            // Ceiling division with at least one page: reCount 0 gives 1, and 101 gives (101 + 49)
            // / 50 = 3.
            PageCount = Math.Max(1, (reCount + PageSize - 1) / PageSize);
            ListOriginalHQ_WebDiskFile = ToFiles(table);
            // The bound collection is cleared and refilled rather than replaced, so the view keeps
            // the same instance.
            ListHQ_WebDiskFile.Clear();
            foreach (HQ_WebDiskFile file in ListOriginalHQ_WebDiskFile)
                ListHQ_WebDiskFile.Add(file);
            // The backing field is set directly so the setter does not untick the rows that were
            // just loaded.
            _isSelectAll = false;
            RaisePropertyChangedEvent("IsSelectAll");
        }

        /// <summary>可移动到的文件夹 -- every folder of the user but the moved one and those inside it</summary>
        public void LoadFolders()
        {
            // Only the first selected item is sent as MoveID, even when several are selected.
            HQ_WebDiskFile moved = Selected.FirstOrDefault();
            int reCount;
            DataTable table;
            using (WebSerWebDiskSoapClient client = OpenClient())
                table = client.GetAllFolder(out reCount, new PageInfo { PageIndex = 1, PageSize = int.MaxValue }, "", UserName, moved == null ? "" : moved.ID);
            ListFolder.Clear();
            // The root comes first so files can be moved back to the top level.
            ListFolder.Add(new HQ_WebDiskFile { ID = "", Name = "全部文件", IsFolder = true });
            foreach (HQ_WebDiskFile folder in ToFiles(table))
                ListFolder.Add(folder);
        }

        /// <summary>新建文件夹 -- the "temp" row, named, is created in the current folder</summary>
        public void LostFocus(HQ_WebDiskFile temp)
        {
            // The folder is created under FolderID with whatever name was typed into the temp row;
            // reloading replaces that row with the service's listing.
            Call(() =>
            {
                using (WebSerWebDiskSoapClient client = OpenClient())
                    client.CreateFolder(UserName, temp.Name, FolderID);
                LoadFiles();
            });
        }

        /// <summary>
        /// Sends the new name for the given ID, then reloads so the row shows what the service
        /// stored.
        /// </summary>
        public void ReName(string id, string name)
        {
            Call(() =>
            {
                using (WebSerWebDiskSoapClient client = OpenClient())
                    client.Rename(id, name);
                LoadFiles();
            });
        }

        /// <summary>
        /// Removes every entry with that ID, not just the first.
        /// </summary>
        public void DeleteModel(List<HQ_WebDiskFile> list, string id)
        {
            list.RemoveAll(a => a.ID == id);
        }

        /// <summary>
        /// One client serves every removal. Each file leaves both lists right after its call, with
        /// no reload, so PageCount is not recomputed. If a call throws, earlier files stay removed
        /// and later ones remain.
        /// </summary>
        public void RemoveFiles(List<HQ_WebDiskFile> files)
        {
            using (WebSerWebDiskSoapClient client = OpenClient())
            {
                foreach (HQ_WebDiskFile file in files)
                {
                    client.CS_RemoveFile(file.ID);
                    ListHQ_WebDiskFile.Remove(file);
                    DeleteModel(ListOriginalHQ_WebDiskFile, file.ID);
                }
            }
        }

        /// <summary>
        /// All files are moved before a single reload, which drops them from the current folder's
        /// page.
        /// </summary>
        public void Move(List<HQ_WebDiskFile> files, string parentID)
        {
            using (WebSerWebDiskSoapClient client = OpenClient())
                files.ForEach(a => client.Move(a.ID, parentID));
            LoadFiles();
        }

        /// <summary>
        /// Sends the state each file should have next, and flips the local mark only when the
        /// service returns above 0, so a refused change leaves the mark as it was.
        /// </summary>
        public void Collection(List<HQ_WebDiskFile> files)
        {
            using (WebSerWebDiskSoapClient client = OpenClient())
            {
                foreach (HQ_WebDiskFile file in files)
                {
                    if (client.IsCollection(file.ID, file.IsCollection ? "0" : "1") > 0)
                        file.IsCollection = !file.IsCollection;
                }
            }
        }

        /// <summary>下载 -- into FileDownloadPath, set to the roomiest disk the first time</summary>
        public FileTransfer DownLoad(HQ_WebDiskFile file)
        {
            // When no download folder is configured yet, SetFileDownloadPath runs first, and the
            // key is read again below.
            if (string.IsNullOrEmpty(GetUriByKey("FileDownloadPath")))
                new Utils.Utils().SetFileDownloadPath();
            // The local name is the stored file name, so a second download with the same name
            // overwrites the first.
            FileTransfer transfer = new FileTransfer { FileName = file.Name, LocalPath = Path.Combine(GetUriByKey("FileDownloadPath"), file.Name) };
            // The whole file is fetched into memory by its FilePath and written in one go before
            // the record is added.
            File.WriteAllBytes(transfer.LocalPath, new Utils.Utils().GetImageStream(file.FilePath));
            transfer.State = "已完成";
            // The newest transfer goes first in the list.
            ListFileTransfer.Insert(0, transfer);
            return transfer;
        }

        /// <summary>预览 -- a zip or rar as its tree, any other file in the document window</summary>
        private static void Preview(HQ_WebDiskFile file, string localPath)
        {
            // The comparison is exact, so only lowercase ".zip" and ".rar" open the archive tree;
            // anything else goes to the document window.
            if (file.FileType == ".zip" || file.FileType == ".rar")
            {
                new PreviewComPacketWindow(file).Show();
                return;
            }
            OfficeDocumentWindow window = new OfficeDocumentWindow();
            // The window is shown before the file is loaded into it.
            window.Show();
            window.LoadFile(localPath);
        }

        private static WebSerWebDiskSoapClient OpenClient()
        {
            // Each call returns a new client that the caller disposes through using.
            return new Utils.Utils().OpenClient();
        }

        private static List<HQ_WebDiskFile> ToFiles(DataTable table)
        {
            // Columns are read by name. A DBNull in IsFolder, FileSize, DateTime or IsCollection
            // throws, as does a FileSize above the int range; Call then reports the error.
            return table.Rows.Cast<DataRow>().Select(row => new HQ_WebDiskFile
            {
                ID = row["ID"].ToString(),
                Name = row["Name"].ToString(),
                IsFolder = System.Convert.ToBoolean(row["IsFolder"]),
                FileSize = System.Convert.ToInt32(row["FileSize"]),
                FileType = row["FileType"].ToString(),
                Creator = row["Creator"].ToString(),
                DateTime = System.Convert.ToDateTime(row["DateTime"]),
                ParentID = row["ParentID"].ToString(),
                IsCollection = System.Convert.ToBoolean(row["IsCollection"]),
                FilePath = row["FilePath"].ToString()
            }).ToList();
        }

        /// <summary>A failed service call is told in a MessageAlert.</summary>
        private static void Call(Action action)
        {
            // Any exception from the action ends it at that point and shows only its message.
            try
            {
                action();
            }
            catch (Exception ex)
            {
                Alert(ex.Message);
            }
        }

        private static void Alert(string message)
        {
            // Modal, so the command waits until the alert is closed.
            new MessageAlert(0, "网盘提示", message).ShowDialog();
        }
    }
}
