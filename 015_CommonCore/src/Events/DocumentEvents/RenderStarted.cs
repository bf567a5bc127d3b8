using Prism.Events;

namespace Common.Core.Events.DocumentEvents
{
    /// <summary>
    /// A render of the document started.
    /// </summary>
    public class RenderStarted : PubSubEvent
    {
    }
}
