using Prism.Events;

namespace Common.Core.Events.DocumentEvents
{
    /// <summary>
    /// The layer with this ID was removed.
    /// </summary>
    public class LayerRemoved : PubSubEvent<uint>
    {
    }
}
