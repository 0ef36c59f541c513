using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Zennolio.Module.WebDisk.Views;

namespace Zennolio.Module.WebDisk.Custom
{
    /// <summary>
    /// 拖拽选择列表 -- a ListBox where dragging over empty space selects the items the dragged
    /// rectangle touches, then raises DragSelected with them.
    /// </summary>
    public class DragSelectListBox : ListBox
    {
        public event EventHandler<DragSelectedEventArgs> DragSelected;

        private Point? start;

        public DragSelectListBox()
        {
            SelectionMode = SelectionMode.Extended;
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            // A press on an item is the item's own click; only empty space starts a drag.
            start = DragUtils.FindVisualParent<ListBoxItem>(e.OriginalSource as DependencyObject) == null ? e.GetPosition(this) : (Point?)null;
        }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonUp(e);
            if (start == null)
                return;
            Rect area = new Rect(start.Value, e.GetPosition(this));
            start = null;
            IList items = new ArrayList();
            foreach (object item in Items)
            {
                ListBoxItem container = ItemContainerGenerator.ContainerFromItem(item) as ListBoxItem;
                if (container != null && container.IsVisible
                    && area.IntersectsWith(container.TransformToAncestor(this).TransformBounds(new Rect(container.RenderSize))))
                    items.Add(item);
            }
            SelectedItems.Clear();
            foreach (object item in items)
                SelectedItems.Add(item);
            if (items.Count > 0 && DragSelected != null)
                DragSelected(this, new DragSelectedEventArgs(items));
        }
    }
}
