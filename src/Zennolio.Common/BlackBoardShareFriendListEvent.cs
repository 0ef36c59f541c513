using Microsoft.Practices.Prism.Events;
using System;
using System.Collections.Generic;

namespace Zennolio.Common
{
    /// <summary>
    /// 白板分享的好友列表事件
    /// </summary>
    public class BlackBoardShareFriendListEvent:CompositePresentationEvent<List<Object>>
    {
    }
}
