using Microsoft.Practices.Prism.Events;

namespace Zennolio.Common
{
    /// <summary>
    /// 隐藏“正在进行中的实验”
    /// </summary>
    public class HideExperimentEvent : CompositePresentationEvent<object>
    {
    }
}
