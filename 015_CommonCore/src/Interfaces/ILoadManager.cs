/*
 * Declares saving and loading of documents of type T, which must be an IImageDocument. Saving
 * comes in synchronous and task-based forms. Loading takes the document, render, layers and UI
 * managers as arguments and returns an ILoadDocumentResult. UnpackDocument and its async form use
 * a cache manager and an IDocumentInfoFactory for an info type U. The GetLoading and CheckLoading
 * methods take file names and return one name, a list or a bool.
 */
using Common.Core.DataModels;
using Common.Core.Interfaces.History;
using Common.Core.Models.Document;
using MiplWrapper;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Common.Core.Interfaces
{
    public interface ILoadManager<T> where T: IImageDocument
    {
        bool SaveDocument(IDocumentManager documentManager, T document, string fileName);

        Task<bool> SaveDocumentAsync(IDocumentManager documentManager, ITaskManager taskManager, T document, string fileName);

        Task<ILoadDocumentResult<T>> LoadDocument(string fileName, IDocumentManager documentManager, T document, IDeserializeSpecific<T> deserializeSpecific, IRenderManager renderManager, ILayersManager layersManager, IUIController uiController);

        /// <summary>
        /// Takes the same arguments as LoadDocument, plus the original image path and name.
        /// </summary>
        Task<ILoadDocumentResult<T>> LoadDocumentPluginSmart(string fileName, IDocumentManager documentManager, T document, IDeserializeSpecific<T> deserializeSpecific, IRenderManager renderManager, ILayersManager layersManager, 
            IUIController uiController, string originalImagePath, string originalImageName);

        IDeserializeDocumentResult UnpackDocument<U>(string path, IDocumentManager documentManager, ICacheManager cacheManager, IDocumentInfoFactory<U> infoFactory) where U : IDocumentInfo;

        Task<IDeserializeDocumentResult> UnpackDocumentAsync<U>(string path, IDocumentManager documentManager, ITaskManager taskManager, ICacheManager cacheManager, IDocumentInfoFactory<U> infoFactory) where U : IDocumentInfo;

        /// <summary>
        /// Takes an image that is already loaded, with its ImageInfo and the isNewDocument flag,
        /// under a cancellation token.
        /// </summary>
        Task InitDocumentWithImageAsync(T document, IRenderManager renderManager, IMiplImage image, ImageInfo imageInfo, bool isNewDocument, CancellationToken token);

        string GetLoadingFileDocument(IEnumerable<string> fileNames);

        List<string> GetLoadingFilesDocument(IEnumerable<string> filesPath);

        bool CheckLoadingFileDocument(string fileName);

        string GetLoadingFilePresetPack(IEnumerable<string> fileNames);
    }
}
