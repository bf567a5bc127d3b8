using Prism.Events;

namespace Common.Infrastructure.Events
{
    /// <summary>
    /// Нажатие на space.
    /// </summary>
    public class SpaceKeyDownEvent : PubSubEvent { }
}
