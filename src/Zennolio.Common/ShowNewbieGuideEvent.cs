using Microsoft.Practices.Prism.Events;

namespace Zennolio.Common
{
    /// <summary>
    /// 新手引导
    /// </summary>
    public class ShowNewbieGuideEvent : CompositePresentationEvent<object> { }
}
