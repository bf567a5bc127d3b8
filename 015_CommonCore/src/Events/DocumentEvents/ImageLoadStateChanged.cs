using Common.Core.DataModels;
using Prism.Events;

namespace Common.Core.Events.DocumentEvents
{
    /// <summary>
    /// More of the image has been loaded.
    /// </summary>
    public class ImageLoadStateChanged : PubSubEvent<ImageLoadState>
    {
    }
}
