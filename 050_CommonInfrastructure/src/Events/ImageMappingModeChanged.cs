/*
 * Prism aggregator event that publishes an ImageMappingModes value to subscribers.
 */
using MiplWrapper;
using Prism.Events;

namespace Common.Infrastructure.Events
{
    public class ImageMappingModeChanged : PubSubEvent<ImageMappingModes>
    { }
}
