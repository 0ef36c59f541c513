using Microsoft.Practices.Prism.Events;
using System;

namespace Zennolio.Common
{
    /// <summary>
    /// 广播添加新的白板画布事件
    /// </summary>
   public  class SendNewCavByIMEvent :CompositePresentationEvent<Object>
    {
    }
}
