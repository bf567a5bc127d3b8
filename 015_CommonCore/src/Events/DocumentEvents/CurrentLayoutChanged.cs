using Common.Core.Interfaces;
using Prism.Events;

namespace Common.Core.Events.DocumentEvents
{
    /// <summary>
    /// The current layout (layer or filter mask) changed.
    /// </summary>
    public class CurrentLayoutChanged : PubSubEvent<ILayout>
    {
    }
}
