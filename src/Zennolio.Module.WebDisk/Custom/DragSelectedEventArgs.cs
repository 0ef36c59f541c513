using System;
using System.Collections;
using System.Collections.Generic;

namespace Zennolio.Module.WebDisk.Custom
{
    /// <summary>
    /// Carries the items picked by a drag selection.
    /// </summary>
    public class DragSelectedEventArgs:EventArgs
    {
        IList _selectedItems;
        public IList SelectedItems
        {
            get
            {
                return _selectedItems;
            }
            private set
            {
                _selectedItems = value;
            }
        }

        public DragSelectedEventArgs(IList selectedItems)
        {
            // A null list is rejected, so SelectedItems is never null. The list is kept by
            // reference.
            if (selectedItems == null)
            {
                throw new ArgumentNullException("selectedItems");
            }
            this.SelectedItems = selectedItems;
        }
    }
}
