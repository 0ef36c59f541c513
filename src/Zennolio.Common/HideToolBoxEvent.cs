using Microsoft.Practices.Prism.Events;

namespace Zennolio.Common
{
    /// <summary>
    /// 隐藏工具箱快捷窗口界面
    /// </summary>
    public class HideToolBoxEvent : CompositePresentationEvent<object>
    {
    }
}
