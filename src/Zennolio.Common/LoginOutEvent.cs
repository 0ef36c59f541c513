using Microsoft.Practices.Prism.Events;

namespace Zennolio.Common
{
    /// <summary>
    /// 打开 登陆界面 -- LoginWindow
    /// </summary>
    public class LoginOutEvent : CompositePresentationEvent<object> { }
}
