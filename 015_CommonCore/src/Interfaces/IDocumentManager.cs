/*
 * Saves an image document to a path and reports success as a bool, and loads one asynchronously.
 * The load calls are generic in T, bounded to IImageDocument, and take a result factory, a
 * type-specific reader, the render and layers managers and a UI controller.
 */
using System.Threading.Tasks;
using System.Threading;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// Saves and loads documents.
    /// </summary>
    public interface IDocumentManager
    {
        bool SaveDocument(string pathToDocument, IImageDocument document);

        bool SaveDocumentPluginSmart(string pathToDocument, IImageDocument document);

        Task<ILoadDocumentResult<T>> LoadDocument<T>(string path, T document, ILoadDocumentResultFactory<T> factory, IDeserializeSpecific<T> deserializeSpecific, IRenderManager renderManager, ILayersManager layersManager, IUIController uiController, CancellationToken cancellationToken)
            where T : IImageDocument;

        Task<ILoadDocumentResult<T>> LoadDocumentPluginSmart<T>(string path, T document, ILoadDocumentResultFactory<T> factory, IDeserializeSpecific<T> deserializeSpecific, IRenderManager renderManager, ILayersManager layersManager, IUIController uiController, CancellationToken cancellationToken, string originalImagePath, string originalImageName)
            where T : IImageDocument;

        /// <summary>
        /// DeserializeDocument is synchronous, its T is bounded to IDocumentInfo rather than
        /// IImageDocument, and it takes a cache manager and an info factory of that T.
        /// </summary>
        IDeserializeDocumentResult DeserializeDocument<T>(string path, ICacheManager cacheManager, IDocumentInfoFactory<T> infoFactory)
            where T : IDocumentInfo;
    }
}
