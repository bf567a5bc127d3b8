using Common.Core.DataModels.Parameters;
using Prism.Events;

namespace Common.Core.Events.DocumentEvents
{
    /// <summary>
    /// A filter of a layer changed (opacity, blending or state).
    /// </summary>
    public class FilterChanged : PubSubEvent<FilterChangedParameters>
    {
    }
}
