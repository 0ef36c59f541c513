using Microsoft.Practices.Prism.Events;

namespace Zennolio.Common
{
    /// <summary>
    /// 白板启动被好友分享的状态事件
    /// </summary>
    public class BlackBoardShareFriendStatuEvent:CompositePresentationEvent<bool>
    {
    }
}
