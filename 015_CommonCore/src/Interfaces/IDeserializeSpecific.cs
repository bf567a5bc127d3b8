/*
 * Is generic in the document type T and groups the steps of reading a saved document that differ
 * per kind of document: the initial load from a plist root node or through the plugin-smart
 * variant with an original image path and name, image loading, and mapping saved filter
 * identifiers, effect nodes and optional data.
 */
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using Common.Infrastructure.Enums;
using MiplWrapper;
using PListNet.Nodes;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// The parts of reading a saved document that depend on the kind of document.
    /// </summary>
    public interface IDeserializeSpecific<T>
    {
        Task<ILoadDocumentResult<T>> LoadInitialAsync(DictionaryNode rootNode, T document, string documentName, IRenderManager renderManager, CancellationToken cancellationToken);

        Task<ILoadDocumentResult<T>> LoadInitialPluginSmartAsync(T document, IRenderManager renderManager, CancellationToken cancellationToken, string originalImagePath, string originalImageName);

        /// <summary>
        /// loaderId is -1 when the caller leaves it out.
        /// </summary>
        IMiplImage LoadImage(string fileName, CancellationToken cancellationToken, long loaderId = -1);

        Size GetCanvasSize();

        FilterType DeserializeFilterIdentifier(string filterIdentifier);

        DictionaryNode GetEffectsListNode(ArrayNode effectsNode, string effectName, bool isRawSpecificFilter);

        string DeserializeEffectOptionalData(ICacheManager cacheManager, string optionalData);
    }
}
