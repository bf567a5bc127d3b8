using Common.Core.DataModels.Parameters;
using Prism.Events;

namespace Common.Core.Events.DocumentEvents
{
    /// <summary>
    /// A layer was added.
    /// </summary>
    public class LayerAdded : PubSubEvent<LayerAddedParameters>
    {
    }
}
