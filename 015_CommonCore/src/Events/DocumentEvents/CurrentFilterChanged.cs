using Common.Core.Interfaces.Filters;
using Prism.Events;

namespace Common.Core.Events.DocumentEvents
{
    /// <summary>
    /// Another filter became the current one.
    /// </summary>
    public class CurrentFilterChanged : PubSubEvent<IFilterDTO>
    {
    }
}
