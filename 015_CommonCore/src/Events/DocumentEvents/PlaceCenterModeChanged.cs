using Common.Core.DataModels.Filters;
using Prism.Events;

namespace Common.Core.Events.DocumentEvents
{
    /// <summary>
    /// The place-centre mode started for a filter of a layer.
    /// </summary>
    public class PlaceCenterModeChanged : PubSubEvent<PlaceCenterModeChangedParameters>
    {
    }
}
