using Microsoft.Practices.Prism.Events;
using Zennolio.Common.Model;

namespace Zennolio.Common
{
    /// <summary>
    /// 改变皮肤
    /// </summary>
    public class ChangeThemeEvent : CompositePresentationEvent<MeunItemModel>
    {
    }
}
