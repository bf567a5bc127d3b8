/*
 * Prism aggregator event that publishes an unsigned integer to its subscribers.
 */
using Prism.Events;

namespace Common.Infrastructure.Events
{
    public class CreateLuminosityMaskEvent : PubSubEvent<uint>
    { }
}
