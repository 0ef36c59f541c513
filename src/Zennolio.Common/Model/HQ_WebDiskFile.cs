/*
 * Holds one file or folder entry as a bindable model. Each public property stores its backing
 * field and then raises PropertyChanged with the property's own name, so bindings refresh after
 * every set, even when the value has not changed. Entries nest through Children into a tree, and
 * ParentID holds the id of the entry above. IsSelect and IsEdit are linked: clearing the selection
 * forces IsEdit back to true before IsSelect is announced.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Zennolio.Common.Model
{
    /// <summary>
    /// 文件数据模型
    /// </summary>
    public class HQ_WebDiskFile: INotifyPropertyChanged
    {
        /// <summary>
        /// 文件的属性 区分是否文件夹
        /// </summary>
        private bool isFolderField;

        /// <summary>
        /// 唯一Id
        /// </summary>
        private string idField;

        /// <summary>
        /// 文件名称
        /// </summary>
        private string nameField;

        /// <summary>
        /// 文件大小
        /// </summary>
        private int fileSizeField;

        /// <summary>
        /// 文件类型
        /// </summary>
        private string fileTypeField;

        /// <summary>
        /// 创建者
        /// </summary>
        private string creatorField;

        /// <summary>
        /// 创建时间
        /// </summary>
        private System.DateTime dateTimeField;

        /// <summary>
        /// 父文件Id
        /// </summary>
        private string parentIDField;

        /// <summary>
        /// 是否收藏文件
        /// </summary>
        private bool isCollectionField;

        /// <summary>
        /// 文件的具体路径
        /// </summary>
        private string filePathField;

        /// <summary>
        /// 是否选中 列表数据没有此属性
        /// </summary>
        private bool m_IsSelect;

        public bool IsFolder
        {
            get
            {
                return this.isFolderField;
            }
            set
            {
                this.isFolderField = value;
                this.OnNotifyPropertyChanged("IsFolder");
            }
        }

        /// <summary>
        /// Any string is accepted, including null or an id already used by another entry.
        /// </summary>
        public string ID
        {
            get
            {
                return this.idField;
            }
            set
            {
                this.idField = value;
                this.OnNotifyPropertyChanged("ID");
            }
        }

        public string Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
                this.OnNotifyPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Stored as int, so no value above 2,147,483,647 can be held.
        /// </summary>
        public int FileSize
        {
            get
            {
                return this.fileSizeField;
            }
            set
            {
                this.fileSizeField = value;
                this.OnNotifyPropertyChanged("FileSize");
            }
        }

        public string FileType
        {
            get
            {
                return this.fileTypeField;
            }
            set
            {
                this.fileTypeField = value;
                this.OnNotifyPropertyChanged("FileType");
            }
        }

        public string Creator
        {
            get
            {
                return this.creatorField;
            }
            set
            {
                this.creatorField = value;
                this.OnNotifyPropertyChanged("Creator");
            }
        }

        /// <summary>
        /// Holds default(DateTime) until it is set.
        /// </summary>
        public DateTime DateTime
        {
            get
            {
                return this.dateTimeField;
            }
            set
            {
                this.dateTimeField = value;
                this.OnNotifyPropertyChanged("DateTime");
            }
        }

        public string ParentID
        {
            get
            {
                return this.parentIDField;
            }
            set
            {
                this.parentIDField = value;
                this.OnNotifyPropertyChanged("ParentID");
            }
        }

        public bool IsCollection
        {
            get
            {
                return this.isCollectionField;
            }
            set
            {
                this.isCollectionField = value;
                this.OnNotifyPropertyChanged("IsCollection");
            }
        }

        public string FilePath
        {
            get
            {
                return this.filePathField;
            }
            set
            {
                this.filePathField = value;
                this.OnNotifyPropertyChanged("FilePath");
            }
        }

        /// <summary>
        /// Trace: with IsEdit false, setting IsSelect to false sets IsEdit to true, so listeners
        /// get "IsEdit" first and "IsSelect" second. Setting it to true, or to false while IsEdit
        /// is already true, leaves IsEdit unchanged. Selection starts as false.
        /// </summary>
        public bool IsSelect
        {
            get
            {
                return this.m_IsSelect;
            }
            set
            {
                this.m_IsSelect = value;
                if (!value && !this.IsEdit)
                {
                    this.IsEdit = true;
                }
                this.OnNotifyPropertyChanged("IsSelect");
            }
        }

        /// <summary>
        /// 编辑状态之下的状态
        /// </summary>
        private bool m_IsEdit = true;

        /// <summary>
        /// Starts as true, and the IsSelect setter restores it to true whenever the selection is
        /// cleared.
        /// </summary>
        public bool IsEdit
        {
            get
            {
                return this.m_IsEdit;
            }
            set
            {
                this.m_IsEdit = value;
                this.OnNotifyPropertyChanged("IsEdit");
            }
        }

        /// <summary>
        /// 子级文件列表
        /// </summary>
        private List<HQ_WebDiskFile> m_Children = new List<HQ_WebDiskFile>();
        /// <summary>
        /// The list starts empty, not null. Assigning a new list raises "Children", but adding to
        /// or removing from the list raises nothing, because List&lt;T&gt; gives no change
        /// notification.
        /// </summary>
        public List<HQ_WebDiskFile> Children
        {
            get
            {
                return this.m_Children;
            }
            set
            {
                this.m_Children = value;
                this.OnNotifyPropertyChanged("Children");
            }
        }

        /// <summary>
        /// 全局类型 - 用于传递给中间件
        /// </summary>
        private string m_GlobalType;

        /// <summary>
        /// Setting this raises "GlobalType" like the other properties; the value is stored without
        /// any check.
        /// </summary>
        public string GlobalType
        {
            get
            {
                return this.m_GlobalType;
            }
            set
            {
                this.m_GlobalType = value;
                this.OnNotifyPropertyChanged("GlobalType");
            }
        }

        #region 属性变化支持
        /// <summary>
        /// Does nothing when no handler is subscribed. The name passed in must match the property
        /// name exactly, or bindings on that property will not refresh.
        /// </summary>
        protected void OnNotifyPropertyChanged(string strPropertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(strPropertyName));
            }
        }
        /// <summary>
        /// Raised once for each property set, with sender set to this entry.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
    }
}
