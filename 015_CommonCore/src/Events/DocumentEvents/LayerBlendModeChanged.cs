using Common.Core.DataModels.Parameters;
using Prism.Events;

namespace Common.Core.Events.DocumentEvents
{
    /// <summary>
    /// The blend mode of a layer changed.
    /// </summary>
    public class LayerBlendModeChanged : PubSubEvent<LayerBlendModeChangedParameters>
    {
    }
}
