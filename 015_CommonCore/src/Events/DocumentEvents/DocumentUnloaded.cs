using Prism.Events;

namespace Common.Core.Events.DocumentEvents
{
    /// <summary>
    /// The document in the editor is about to be closed; it is still the current one.
    /// </summary>
    public class DocumentUnloaded : PubSubEvent
    {
    }
}
