using Microsoft.Practices.Prism.Events;

namespace Zennolio.Common
{
    /// <summary>
    /// 网络状态改变事件
    /// </summary>
    public class NetworkStateChangedEvent : CompositePresentationEvent<int>
    {

    }
}
