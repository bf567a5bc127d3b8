using Common.Core.DataModels.Parameters;
using Prism.Events;

namespace Common.Core.Events.DocumentEvents
{
    /// <summary>
    /// A layer moved.
    /// </summary>
    public class LayerMoved : PubSubEvent<LayerMovedParameters>
    {
    }
}
