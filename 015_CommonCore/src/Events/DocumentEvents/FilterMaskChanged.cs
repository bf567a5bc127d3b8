using Common.Core.DataModels.Parameters;
using Prism.Events;

namespace Common.Core.Events.DocumentEvents
{
    /// <summary>
    /// The mask of a filter changed.
    /// </summary>
    public class FilterMaskChanged : PubSubEvent<MaskChangedParameters>
    {
    }
}
