using Microsoft.Practices.Prism.Events;

namespace Zennolio.Common
{
    /// <summary>
    /// 白板终止分享之后，自动选择可用分享id号事件
    /// </summary>
    public class BlackBoardUpdateShareIDResponseEvent : CompositePresentationEvent<string>
    {
    }
}
