using Common.Core.DataModels.Parameters;
using Prism.Events;

namespace Common.Core.Events.DocumentEvents
{
    /// <summary>
    /// The opacity of a layer changed.
    /// </summary>
    public class LayerOpacityChanged : PubSubEvent<LayerOpacityChangedParameters>
    {
    }
}
