using Prism.Events;

namespace Common.Core.Events.DocumentEvents
{
    /// <summary>
    /// A render of the document finished.
    /// </summary>
    public class RenderFinished : PubSubEvent
    {
    }
}
