using Microsoft.Practices.Prism.Events;
using System;

namespace Zennolio.Common
{
    /// <summary>
    /// 截屏事件
    /// </summary>
    public class CutScreenEvent : CompositePresentationEvent<Object>
    {
    }
}
