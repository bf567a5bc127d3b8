using Common.Core.Interfaces;
using Prism.Events;

namespace Common.Core.Events.DocumentEvents
{
    /// <summary>
    /// Another layer became the current one.
    /// </summary>
    public class CurrentLayerChanged : PubSubEvent<ILayer>
    {
    }
}
