using Common.Core.Interfaces;
using Prism.Events;

namespace Common.Core.Events.DocumentEvents
{
    /// <summary>
    /// A document was opened in the editor.
    /// </summary>
    public class NewDocumentCreated : PubSubEvent<IImageDocument>
    {
    }
}
