using Microsoft.Practices.Prism.Events;
using System;

namespace Zennolio.Common
{
    /// <summary>
    /// 广播白板取消分享一下子所有笔画事件
    /// </summary>
    public class CancelShareStroksByImEvent : CompositePresentationEvent<Object>
    {
    }
}
