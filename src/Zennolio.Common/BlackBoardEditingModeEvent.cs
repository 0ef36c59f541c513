using Microsoft.Practices.Prism.Events;

namespace Zennolio.Common
{
    /// <summary>
    /// 白板进入编辑模式
    /// </summary>
    public class BlackBoardEditingModeEvent : CompositePresentationEvent<bool>
    {
    }
}
