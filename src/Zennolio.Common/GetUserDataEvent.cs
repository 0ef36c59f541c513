using Microsoft.Practices.Prism.Events;
using Zennolio.Common.Model;
using System.Collections.Generic;

namespace Zennolio.Common
{
    /// <summary>
    /// 获取用户数据
    /// </summary>
    public class GetUserDataEvent : CompositePresentationEvent<List<string>>
    {
    }
}
