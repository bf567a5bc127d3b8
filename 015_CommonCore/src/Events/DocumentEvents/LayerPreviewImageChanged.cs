using Prism.Events;

namespace Common.Core.Events.DocumentEvents
{
    /// <summary>
    /// The preview of the layer with this ID changed.
    /// </summary>
    public class LayerPreviewImageChanged : PubSubEvent<uint>
    {
    }
}
