using Microsoft.Practices.Prism.Events;
using Zennolio.Common.Model;

namespace Zennolio.Common
{
    /// <summary>
    /// 展现工具箱快捷窗口界面
    /// </summary>
    public class ShowToolBoxEvent : CompositePresentationEvent<object>
    {
    }
}
