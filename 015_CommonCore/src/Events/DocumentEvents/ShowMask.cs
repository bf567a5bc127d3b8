using Prism.Events;

namespace Common.Core.Events.DocumentEvents
{
    /// <summary>
    /// Raised with true to show the current layer's mask over the image and false to hide it.
    /// </summary>
    public class ShowMask : PubSubEvent<bool>
    {
    }
}
