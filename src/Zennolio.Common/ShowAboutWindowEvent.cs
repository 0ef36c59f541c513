using Microsoft.Practices.Prism.Events;

namespace Zennolio.Common
{
    /// <summary>
    /// 展现 关于E云班 窗口
    /// </summary>
    public class ShowAboutWindowEvent : CompositePresentationEvent<object> { }
}
