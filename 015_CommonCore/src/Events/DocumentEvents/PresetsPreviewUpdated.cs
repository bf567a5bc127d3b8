using Prism.Events;

namespace Common.Core.Events.DocumentEvents
{
    /// <summary>
    /// The preset previews must be built again.
    /// </summary>
    public class PresetsPreviewUpdated : PubSubEvent
    {
    }
}
