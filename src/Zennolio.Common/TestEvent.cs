using Microsoft.Practices.Prism.Events;

namespace Zennolio.Common
{
    // 传递参数的事件
    public class TestEvent : CompositePresentationEvent<string>
    {
    }
}
