using Microsoft.Practices.Prism.Events;
using System;

namespace Zennolio.Common
{
    /// <summary>
    /// 接受广播白板事件
    /// </summary>
    public class ReceiveStroksByImEvent : CompositePresentationEvent<Object[]>
    {
    }
}
