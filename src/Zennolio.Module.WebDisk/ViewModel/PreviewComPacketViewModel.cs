/*
 * Drives a tree preview of an archive's contents. InitCommand resets the state and fills the
 * header with the icon, name and formatted size. CacheCommand then makes sure the archive is on
 * local disk, lists its entries with the RAR or ZIP reader and stores the flat list in
 * lstFileModel. It builds a single-root tree in ObsDataSource through LoadDataSource and
 * SetFolder. SelectChangedCommand later fills in the children of a selected childless node from
 * lstFileModel. Every command body runs on the UI dispatcher, and CacheCommand needs InitCommand
 * to have created ObsDataSource first.
 */
using VELRINIX.OnlinePreview;
using Microsoft.Practices.Prism.Commands;
using Zennolio.Common.BaseClasses;
using Zennolio.Common.Model;
using Zennolio.Module.WebDisk.Custom;
using Zennolio.Module.WebDisk.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace Zennolio.Module.WebDisk.ViewModel
{
    public class PreviewComPacketViewModel : ViewModelBase<HQ_WebDiskFile>
    {
        #region 属性
        /// <summary>
        /// Entries returned by the archive reader, kept so SelectChangedCommand can find an entry
        /// by ID; only this top level is searched.
        /// </summary>
        private List<VELRINIX.OnlinePreview.FileModel> m_lstFileModel;
        /// <summary>
        /// Receives one root node per LoadDataSource call; InitCommand replaces it with an empty
        /// collection.
        /// </summary>
        private ObservableCollection<PropertyNodeItem> m_ObsDataSource;
        private BitmapImage m_TopImage;
        private string m_FileName;
        private string m_FileSize;
        private string m_RemarkText;
        /// <summary>
        /// Counts every entry placed in the tree, nested ones included; LoadDataSource resets it
        /// and SetFolder adds to it.
        /// </summary>
        private int m_FileCount = 0;
        private Visibility m_BusyVisibility = Visibility.Collapsed;

        public PreviewComPacketViewModel()
        { 
        }

        public List<VELRINIX.OnlinePreview.FileModel> lstFileModel
        {
            get { return m_lstFileModel; }
            set
            {
                m_lstFileModel = value;
                this.RaisePropertyChangedEvent("lstFileModel");
            }
        }
        public ObservableCollection<PropertyNodeItem> ObsDataSource
        {
            get { return m_ObsDataSource; }
            set
            {
                m_ObsDataSource = value;
                this.RaisePropertyChangedEvent("ObsDataSource");
            }
        }
        public BitmapImage TopImage
        {
            get { return m_TopImage; }
            set
            {
                m_TopImage = value;
                this.RaisePropertyChangedEvent("TopImage");
            }
        }
        public string FileName
        {
            get { return m_FileName; }
            set
            {
                m_FileName = value;
                RaisePropertyChangedEvent("FileName");
            }
        }
        public string FileSize
        {
            get { return m_FileSize; }
            set
            {
                m_FileSize = value;
                RaisePropertyChangedEvent("FileSize");
            }
        }
        public string RemarkText
        {
            get { return m_RemarkText; }
            set
            {
                m_RemarkText = value;
                RaisePropertyChangedEvent("RemarkText");
            }
        }
        public int FileCount
        {
            get { return m_FileCount; }
            set
            {
                m_FileCount = value;
                RaisePropertyChangedEvent("FileCount");
            }
        }
        public Visibility BusyVisibility
        {
            get { return m_BusyVisibility; }
            set { m_BusyVisibility = value; this.RaisePropertyChangedEvent("BusyVisibility"); }
        }
        #endregion
        #region Command
        /// <summary>
        /// A new DelegateCommand is created on every get. Its work is queued with BeginInvoke, so
        /// Execute returns before the state is reset.
        /// </summary>
        public ICommand InitCommand
        {
            get
            {
                return new DelegateCommand<HQ_WebDiskFile>(
                  webFile =>
                  {
                      Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                      {
                          try
                          {
                              // ObsDataSource and lstFileModel must exist before CacheCommand
                              // runs, because LoadDataSource adds to ObsDataSource without
                              // creating it.
                              ObsDataSource = new ObservableCollection<PropertyNodeItem>();
                              lstFileModel = new List<VELRINIX.OnlinePreview.FileModel>();
                              TopImage = new BitmapImage();

                              TopImage = Utils.Utils.GetFileTypeImage24(webFile.FileType);
                              FileName = webFile.Name;
                              var fileSize = webFile.FileSize;
                              // The raw size is turned into display text by Utils.FileSize.
                              FileSize = Utils.Utils.FileSize(fileSize);
                          }
                          catch (Exception ex)
                          {

                              throw new Exception(ex.Message);
                          }
                      }));




                  });
            }
        }
        /// <summary>
        /// Expands a node lazily. Only a node with no children yet is filled, so selecting it again
        /// does not add duplicates.
        /// </summary>
        public ICommand SelectChangedCommand
        {
            get
            {
                return new DelegateCommand<PropertyNodeItem>(
                  node =>
                  {
                      Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                      {
                          if (node.Children == null || node.Children.Count == 0)
                          {
                              // The node's ID is matched against top-level entries only; nested
                              // entries are not searched.
                              var model = this.lstFileModel.Where(a => a.ID == node.ID).FirstOrDefault();
                              // Nothing happens when no entry has that ID or the entry has no
                              // children.
                              if (model != null && model.Children.Count > 0)
                              {
                                  foreach (var item in model.Children)
                                  {
                                      PropertyNodeItem d_node = new PropertyNodeItem();
                                      d_node.DisplayName = item.Name;
                                      d_node.Name = item.Name;
                                      d_node.ID = item.ID;
                                      BitmapImage img = Utils.Utils.GetFileTypeImage24(item.Type);
                                      d_node.BitmapImage = img;
                                      node.Children.Add(d_node);
                                  }

                              }
                          }
                      }));


                  });
            }
        }
        /// <summary>
        /// The work is also queued on the dispatcher, so the download in CacheFile and the archive
        /// listing both run inside that dispatcher call.
        /// </summary>
        public ICommand CacheCommand
        {
            get
            {
                return new DelegateCommand<HQ_WebDiskFile>(
                  webFile =>
                  {
                      Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                      {
                          if (CacheFile(webFile))
                          {
                              // This is the same path CacheFile checks and writes, so the reader
                              // opens the cached copy.
                              var url = GetFileDownloadPath() + "\\" + webFile.Name;
                              List<VELRINIX.OnlinePreview.FileModel> lstFile = new List<VELRINIX.OnlinePreview.FileModel>();
                              VELRINIX.OnlinePreview.Service.rar.RarDecompress rar = new VELRINIX.OnlinePreview.Service.rar.RarDecompress();
                              VELRINIX.OnlinePreview.Service.zip.zipClass zip = new VELRINIX.OnlinePreview.Service.zip.zipClass();

                              // Only ".rar" and ".zip" are listed, and the match is exact, so
                              // ".RAR" falls through. Any other FileType leaves lstFile empty,
                              // which gives a root node with no children and a count of 0.
                              switch (webFile.FileType)
                              {
                                  case ".rar":
                                      lstFile = rar.List(url);
                                      break;
                                  case ".zip":
                                      lstFile = zip.List(url);
                                      break;
                              }
                              // The text reads "contains N files" and counts top-level entries
                              // only. LoadDataSource replaces it shortly after: two entries with
                              // three children each first show 2, then 8.
                              this.RemarkText = "共包含" + lstFile.Count.ToString() + "个文件";
                              this.lstFileModel = lstFile;
                              LoadDataSource(lstFile, webFile);
                          }
                      }));



                  });
            }
        }
        #endregion
        #region 方法
        /// <summary>
        /// Wraps the entries under one root named after the archive, with ID "0" and the archive's
        /// own icon. Each entry becomes a child, and SetFolder builds that child's subtree.
        /// </summary>
        private void LoadDataSource(List<VELRINIX.OnlinePreview.FileModel> lstFile, HQ_WebDiskFile webFile)
        {
            PropertyNodeItem Mynode = new PropertyNodeItem();
            Mynode.DisplayName = webFile.Name;
            Mynode.Name = webFile.Name;
            var mysourceImage = Utils.Utils.GetFileTypeImage24(webFile.FileType);
            Mynode.BitmapImage = mysourceImage;
            Mynode.ID = "0";
            // Reset here so a second CacheCommand run does not add to the old count.
            FileCount = 0;
            //”节点”
            foreach (var item in lstFile)
            {
                PropertyNodeItem node = new PropertyNodeItem();
                node.DisplayName = item.Name;
                node.Name = item.Name;
                node.ID = item.ID;
                BitmapImage img = Utils.Utils.GetFileTypeImage24(item.Type);
                node.BitmapImage = img;
                //二级目录
                SetFolder(node, item.Children);
                Mynode.Children.Add(node);
                // Top-level entries are counted here; nested ones are counted inside SetFolder.
                FileCount += 1;

            }
            this.ObsDataSource.Add(Mynode);
            this.RemarkText = "共包含" + FileCount.ToString() + "个文件";
        }
        /// <summary>
        /// Copies an entry list under node depth-first. Each child gets its icon from Type, and
        /// FileCount goes up by one per entry at every level.
        /// </summary>
        private void SetFolder(PropertyNodeItem node, List<VELRINIX.OnlinePreview.FileModel> lstFile)
        {
            foreach (var item in lstFile)
            {
                PropertyNodeItem d_node = new PropertyNodeItem();
                d_node.DisplayName = item.Name;
                d_node.Name = item.Name;
                d_node.ID = item.ID;
                BitmapImage img = Utils.Utils.GetFileTypeImage24(item.Type);
                d_node.BitmapImage = img;
                node.Children.Add(d_node);
                FileCount += 1;
                // Entries with null Children are leaves, and the recursion stops there.
                if (item.Children != null)
                {
                    SetFolder(d_node, item.Children);
                }
            }

        }
        /// <summary>
        /// Keeps a local copy in the download folder and fetches it only when no file of that name
        /// exists there. Files are matched by name only, so another file with the same name already
        /// in the folder is reused. The host found in FilePath picks the method: a synchronous
        /// WebClient download for one host, and Utils.GetImageStream plus a file write for the
        /// other. Any exception returns false, and CacheCommand then does nothing.
        /// </summary>
        private bool CacheFile(HQ_WebDiskFile webDiskFile)
        {
            try
            {
                ///缓存文件
                if (!System.IO.File.Exists(GetFileDownloadPath() + "\\" + webDiskFile.Name))
                {
                    if (webDiskFile.FilePath.Contains("http://pan.clouddisk.example"))
                    {
                        System.Net.WebClient wcDown = new System.Net.WebClient();
                        wcDown.DownloadFile(webDiskFile.FilePath, GetFileDownloadPath() + "\\" + webDiskFile.Name);
                        wcDown.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(client_DownloadFileCompleted);
                    }
                    else if (webDiskFile.FilePath.Contains("http://10.5.58.2"))
                    {
                        // Removes the server and group prefix from the URL so GetImageStream
                        // receives only the path below it.
                        var bytes = new Utils.Utils().GetImageStream(webDiskFile.FilePath.Replace("http://10.5.58.2:8080/group1/", ""));
                        System.IO.FileStream fs = System.IO.File.Create(GetFileDownloadPath() + "\\" + webDiskFile.Name);
                        fs.Write(bytes, 0, bytes.Length);
                        // Disposing flushes and closes the stream before the archive reader opens
                        // the file.
                        fs.Dispose();
                    }
                }


            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
        private void client_DownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {

        }
        /// <summary>
        /// Reads the FileDownloadPath setting through GetUriByKey. When it is empty, it calls
        /// Utils.SetFileDownloadPath and reads the setting again.
        /// </summary>
        private string GetFileDownloadPath()
        {
            if (string.IsNullOrEmpty(GetUriByKey("FileDownloadPath")))
            {
                var utils = new Utils.Utils();
                utils.SetFileDownloadPath();
            }
            return GetUriByKey("FileDownloadPath");
        }


        #endregion
    }
}
