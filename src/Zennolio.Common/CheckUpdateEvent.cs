using Microsoft.Practices.Prism.Events;

namespace Zennolio.Common
{
    /// <summary>
    /// 检查自动更新
    /// </summary>
    public class CheckUpdateEvent : CompositePresentationEvent<object>
    {
    }
}
