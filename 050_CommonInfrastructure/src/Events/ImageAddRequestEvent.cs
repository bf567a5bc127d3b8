/*
 * Prism aggregator event that publishes a string to its subscribers.
 */
using Prism.Events;

namespace Common.Infrastructure.Events
{
    public class ImageAddRequestEvent : PubSubEvent<string>
    { }
}
