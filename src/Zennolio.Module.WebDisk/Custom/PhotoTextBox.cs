using System.Windows.Controls;

namespace Zennolio.Module.WebDisk.Custom
{
    /// <summary>
    /// 搜索框 -- the text box of the web disk's search
    /// </summary>
    public class PhotoTextBox : TextBox
    {
    }
}
