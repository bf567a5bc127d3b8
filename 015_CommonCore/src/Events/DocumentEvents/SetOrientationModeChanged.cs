using Common.Core.DataModels.Filters;
using Prism.Events;

namespace Common.Core.Events.DocumentEvents
{
    /// <summary>
    /// The set-orientation mode started for a filter of a layer.
    /// </summary>
    public class SetOrientationModeChanged : PubSubEvent<SetOrientationModeChangedParameters>
    {
    }
}
