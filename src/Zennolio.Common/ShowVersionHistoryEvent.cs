using Microsoft.Practices.Prism.Events;

namespace Zennolio.Common
{
    /// <summary>
    /// 显示 版本动态
    /// </summary>
    public class ShowVersionHistoryEvent : CompositePresentationEvent<object>
    {
    }
}
