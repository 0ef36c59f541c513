using Microsoft.Practices.Prism.Events;

namespace Zennolio.Common
{
    /// <summary>
    /// 关闭白板之前先取消分享的事件
    /// </summary>
    public class CloseBlackBoardCancelShareEvent : CompositePresentationEvent<object>
    {
    }
}
