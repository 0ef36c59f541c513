using System.Collections.ObjectModel;
using System.Windows.Media.Imaging;

namespace Zennolio.Module.WebDisk.ViewModel
{
    /// <summary>
    /// 树节点 -- a file or folder of an archive in the preview's tree
    /// </summary>
    public class PropertyNodeItem
    {
        public PropertyNodeItem()
        {
            Children = new ObservableCollection<PropertyNodeItem>();
        }

        public string ID { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public BitmapImage BitmapImage { get; set; }
        public ObservableCollection<PropertyNodeItem> Children { get; private set; }
    }
}
