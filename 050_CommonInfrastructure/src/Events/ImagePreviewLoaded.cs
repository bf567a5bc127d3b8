using Common.Infrastructure.Events.EventArgs;
using Prism.Events;

namespace Common.Infrastructure.Events
{
    /// <summary>
    /// Image preview is loaded.
    /// </summary>
    public class ImagePreviewLoaded : PubSubEvent<ImagePreviewLoadedArgs>
    {
    }
}
