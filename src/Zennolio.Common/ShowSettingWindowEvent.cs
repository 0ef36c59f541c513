using Microsoft.Practices.Prism.Events;

namespace Zennolio.Common
{
    /// <summary>
    /// 展现 系统设置 窗口
    /// </summary>
    public class ShowSettingWindowEvent : CompositePresentationEvent<object> { }
}
