using Microsoft.Practices.Prism.Events;

namespace Zennolio.Common
{
    /// <summary>
    /// 最小化 E云班 主面板 -- MainWindow
    /// </summary>
    public class MinWindowEvent : CompositePresentationEvent<object> { }
}
