using Prism.Events;

namespace Common.Core.Events.DocumentEvents
{
    /// <summary>
    /// A document started loading.
    /// </summary>
    public class DocumentLoadStarted : PubSubEvent
    {
    }
}
