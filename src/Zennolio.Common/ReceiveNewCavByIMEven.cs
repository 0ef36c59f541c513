using Microsoft.Practices.Prism.Events;
using System;

namespace Zennolio.Common
{
    /// <summary>
    /// 接受添加新的白板画布事件
    /// </summary>
    public  class ReceiveNewCavByIMEven: CompositePresentationEvent<Object>
    {
    }
}
