using Common.Core.DataModels.Filters;
using Prism.Events;

namespace Common.Core.Events.DocumentEvents
{
    /// <summary>
    /// A filter moved within its layer.
    /// </summary>
    public class FilterMoved : PubSubEvent<FilterMovedParameters>
    {
    }
}
