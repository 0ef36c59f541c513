using Microsoft.Practices.Prism.Events;
using System;

namespace Zennolio.Common
{
    /// <summary>
    /// 广播白板事件
    /// </summary>
   public class SendStroksByImEvent : CompositePresentationEvent<Object[]>
    {
    }
}
