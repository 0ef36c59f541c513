using Microsoft.Practices.Prism.Events;

namespace Zennolio.Common
{
    /// <summary>
    /// 关闭 E云班 主面板 -- MainWindow
    /// </summary>
    public class CloseWindowEvent : CompositePresentationEvent<object> { }
}
