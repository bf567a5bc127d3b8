using Prism.Events;

namespace Common.Core.Events.DocumentEvents
{
    /// <summary>
    /// A document finished loading.
    /// </summary>
    public class DocumentLoadStopped : PubSubEvent
    {
    }
}
