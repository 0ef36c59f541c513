using Microsoft.Practices.Prism.Events;

namespace Zennolio.Common
{
    /// <summary>
    /// 终止某个好友的白板分享事件
    /// </summary>
    public class EndSomeoneWhiteBoardShareEvent : CompositePresentationEvent<string>
    {
    }
}
