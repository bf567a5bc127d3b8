/*
 * Prism aggregator event that broadcasts one bool value to its subscribers.
 */
using Prism.Events;

namespace Common.Infrastructure.Events
{
    public class RotateAbilityChangeEvent : PubSubEvent<bool>
    { }
}
