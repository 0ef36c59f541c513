using Microsoft.Practices.Prism.Events;

namespace Zennolio.Common
{/// <summary>
 /// get User data depend on id
 /// </summary>
    public class GetUseDataEvent : CompositePresentationEvent<int>
    {
    }
}
