using Microsoft.Practices.Prism.Events;

namespace Zennolio.Common
{
    /// <summary>
    /// 打开 -- 应用中心
    /// </summary>
    public class OpenAppCenterEvent : CompositePresentationEvent<object> { }
}
