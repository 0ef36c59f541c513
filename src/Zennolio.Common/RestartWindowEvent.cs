using Microsoft.Practices.Prism.Events;

namespace Zennolio.Common
{
    /// <summary>
    /// 重新打开 E云班 主面板 -- MainWindow
    /// </summary>
    public class RestartWindowEvent : CompositePresentationEvent<object> { }
}
