using Prism.Events;

namespace Common.Infrastructure.Events
{
    /// <summary>
    /// Отжатие пробела.
    /// </summary>
    public class SpaceKeyUpEvent : PubSubEvent { }
}
