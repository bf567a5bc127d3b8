using Prism.Events;

namespace Common.Infrastructure.Events
{
    /// <summary>
    /// Изменение видимости панели Слоев
    /// </summary>
    public class LayersVisibilityChangedEvent : PubSubEvent<bool> { }
}
