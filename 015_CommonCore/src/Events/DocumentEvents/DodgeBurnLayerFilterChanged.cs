using Common.Core.DataModels.Filters;
using Prism.Events;

namespace Common.Core.Events.DocumentEvents
{
    /// <summary>
    /// Dodge and burn painting started on a filter of a layer.
    /// </summary>
    public class DodgeBurnLayerFilterChanged : PubSubEvent<DodgeBurnLayerFilterChangedParameters>
    {
    }
}
