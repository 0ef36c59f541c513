using Microsoft.Practices.Prism.Events;
using Zennolio.Common.Model;

namespace Zennolio.Common
{
    /// <summary>
    /// 显示“正在进行中的实验”
    /// </summary>
    public class ShowExperimentEvent : CompositePresentationEvent<object>
    {
    }
}
