using Microsoft.Practices.Prism.Events;

namespace Zennolio.Common
{
    /// <summary>
    /// 请求白板分享回应事件
    /// </summary>
   public class BlackBoardShareResponseEvent : CompositePresentationEvent<bool>
    {
    }
}
