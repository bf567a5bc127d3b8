using Prism.Events;

namespace Common.Infrastructure.Events
{
    /// <summary>
    /// Событие об смене видимости блока с информацией о Clipping
    /// </summary>
    public class ClippingVisibilityChangedEvent : PubSubEvent<bool>
    { }
}
