using Common.Core.Interfaces;
using Prism.Events;

namespace Common.Core.Events.DocumentEvents
{
    /// <summary>
    /// A layer was switched on or off.
    /// </summary>
    public class LayerEnabledChanged : PubSubEvent<ILayer>
    {
    }
}
