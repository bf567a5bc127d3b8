using Common.Core.Interfaces;
using Prism.Events;

namespace Common.Core.Events.DocumentEvents
{
    /// <summary>
    /// The list of filters of a layer changed.
    /// </summary>
    public class FiltersInLayerChanged : PubSubEvent<ILayer>
    {
    }
}
