using Microsoft.Practices.Prism.Events;
using Zennolio.Common.Model;

namespace Zennolio.Common
{
    /// <summary>
    /// 隐藏“IM消息列表”
    /// </summary>
    public class HideIMListEvent : CompositePresentationEvent<object>
    {
    }
}
