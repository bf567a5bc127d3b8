using Prism.Events;

namespace Common.Core.Events.DocumentEvents
{
    /// <summary>
    /// The document's picture changed, so previews made from it are out of date.
    /// </summary>
    public class DocumentContentChangedEvent : PubSubEvent
    {
    }
}
