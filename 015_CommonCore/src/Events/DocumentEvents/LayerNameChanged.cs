using Common.Core.DataModels.Parameters;
using Prism.Events;

namespace Common.Core.Events.DocumentEvents
{
    /// <summary>
    /// A layer was renamed.
    /// </summary>
    public class LayerNameChanged : PubSubEvent<LayerNameChangedParameters>
    {
    }
}
