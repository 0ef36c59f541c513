using Microsoft.Practices.Prism.Events;
using Zennolio.Common.Model;

namespace Zennolio.Common
{
    /// <summary>
    /// 关闭 E云班 主面板 -- MainWindow
    /// </summary>
    public class CloseWindowProcessEvent : CompositePresentationEvent<HQ_User> { }
}
