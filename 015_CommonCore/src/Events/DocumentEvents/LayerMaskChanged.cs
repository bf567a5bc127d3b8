using Common.Core.DataModels.Parameters;
using Prism.Events;

namespace Common.Core.Events.DocumentEvents
{
    /// <summary>
    /// The mask of a layer changed.
    /// </summary>
    public class LayerMaskChanged : PubSubEvent<MaskChangedParameters>
    {
    }
}
