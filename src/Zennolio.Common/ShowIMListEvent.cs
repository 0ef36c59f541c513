using Microsoft.Practices.Prism.Events;
using Zennolio.Common.Model;

namespace Zennolio.Common
{
    /// <summary>
    /// 显示“IM消息列表”
    /// </summary>
    public class ShowIMListEvent : CompositePresentationEvent<object>
    {
    }
}
