using Microsoft.Practices.Prism.Events;
using System.Windows.Controls;

namespace Zennolio.Common
{
    /// <summary>
    /// 获取截屏数据
    /// </summary>
    public class GetCutScreenDataEvent: CompositePresentationEvent<Image>
    {
    }
}
