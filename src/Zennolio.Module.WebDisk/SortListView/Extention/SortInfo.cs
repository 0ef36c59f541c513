/*
 * Holds a list view's sort state: the grid column header sorted last and the adorner shown for it,
 * kept as plain settable properties with no checks.
 */
using System.Windows.Controls;

namespace SortListView.Extention
{
    public class SortInfo
    {
        /// <summary>
        /// 排序字段
        /// </summary>
        private GridViewColumnHeader lastSortColumn;
        public GridViewColumnHeader LastSortColumn
        {
            get { return lastSortColumn; }
            set { lastSortColumn = value; }
        }

        /// <summary>
        /// 排序方式
        /// </summary>
        private UIElementAdorner currentAdorner;
        public UIElementAdorner CurrentAdorner
        {
            get { return currentAdorner; }
            set { currentAdorner = value; }
        }
    }
}
