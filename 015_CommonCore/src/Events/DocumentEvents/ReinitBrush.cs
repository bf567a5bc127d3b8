using Prism.Events;

namespace Common.Core.Events.DocumentEvents
{
    /// <summary>
    /// The brush of the filter with this ID must be set up again.
    /// </summary>
    public class ReinitBrush : PubSubEvent<uint>
    {
    }
}
