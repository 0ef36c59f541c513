/*
 * Holds one page of apps for a paged view: its page number, the total page count, a selection flag
 * and the apps on it. The properties are plain fields with no change notification.
 */
using System.Collections.ObjectModel;

using Zennolio.Common.Model;

namespace Zennolio.Module.App.Model
{
    public class PageModel
    {
        /// <summary>
        /// Starts AppList empty rather than null, so items can be added at once; assigning AppList
        /// replaces the whole collection.
        /// </summary>
        public PageModel()
        {
            AppList = new ObservableCollection<Zennolio.Common.Model.App>();
        }

        private int m_PageNum;
        public int PageNum
        {
            get { return m_PageNum; }
            set { m_PageNum = value; }
        }

        private int m_PageCount;
        public int PageCount
        {
            get { return m_PageCount; }
            set { m_PageCount = value; }
        }

        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set { _isSelected = value; }
        }

        private ObservableCollection<Zennolio.Common.Model.App> obsApp;
        /// <summary>
        /// 应用集合
        /// </summary>
        public ObservableCollection<Zennolio.Common.Model.App> AppList
        {
            get { return obsApp; }
            set { obsApp = value; }
        }

    }
}
