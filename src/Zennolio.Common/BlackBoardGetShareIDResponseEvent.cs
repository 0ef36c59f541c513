using Microsoft.Practices.Prism.Events;

namespace Zennolio.Common
{
    /// <summary>
    /// 白板获取被好友分享WBID回复事件
    /// </summary>
    public class BlackBoardGetShareIDResponseEvent : CompositePresentationEvent<string>
    {
    }
}
