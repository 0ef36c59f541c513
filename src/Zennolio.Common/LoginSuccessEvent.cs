using Microsoft.Practices.Prism.Events;
using Zennolio.Common.Model;

namespace Zennolio.Common
{
    /// <summary>
    /// 登陆成功 -- User 登陆成功的事件
    /// </summary>
    public class LoginSuccessEvent : CompositePresentationEvent<HQ_User>
    {
    }
}
