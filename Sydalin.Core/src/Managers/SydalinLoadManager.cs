/*
 * Saves, loads and unpacks image documents by handing each call to the document manager; the async
 * variants wrap the same synchronous call in the task manager's ScheduleAsync. Both load methods
 * share one result factory and take their cancellation token from the document itself.
 * InitDocumentWithImageAsync fills a document from an image that is already decoded, in a fixed
 * order: storage and load state, then render setup, then the base layer. Only a new document then
 * gets its first history step and save checkpoint. The remaining methods pick document files, by
 * looking inside the zip, and preset packs, by extension, from candidate paths.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common.Core.Containers;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Managers;
using Common.Core.Services;
using Common.Localizer.Helpers;
using MiplWrapper;
using Sydalin.Core.Documents;

namespace Sydalin.Core.Managers
{
    /// <summary>
    /// Puts an image into a new document and saves, loads and unpacks documents through the
    /// document manager. A document file is a zip package with Contents\Info.plist.
    /// </summary>
    public class SydalinLoadManager : ILoadManager<SydalinImageDocument>
    {
        /// <summary>
        /// A single factory instance is passed to the document manager on every load, plain or
        /// plugin.
        /// </summary>
        private readonly LoadDocumentResultFactory<SydalinImageDocument> _resultFactory = new LoadDocumentResultFactory<SydalinImageDocument>();

        public bool SaveDocument(IDocumentManager documentManager, SydalinImageDocument document, string fileName)
        {
            return documentManager.SaveDocument(fileName, document);
        }

        public Task<bool> SaveDocumentAsync(IDocumentManager documentManager, ITaskManager taskManager, SydalinImageDocument document, string fileName)
        {
            // Wraps the synchronous save unchanged, so the task's result is the same bool the
            // document manager returns.
            return taskManager.ScheduleAsync(() => SaveDocument(documentManager, document, fileName));
        }

        public Task<ILoadDocumentResult<SydalinImageDocument>> LoadDocument(string fileName, IDocumentManager documentManager, SydalinImageDocument document,
            IDeserializeSpecific<SydalinImageDocument> deserializeSpecific, IRenderManager renderManager, ILayersManager layersManager, IUIController uiController)
        {
            // The token is document.CancellationToken, so a caller cannot supply a separate one
            // for this load.
            return documentManager.LoadDocument(fileName, document, _resultFactory, deserializeSpecific, renderManager, layersManager, uiController, document.CancellationToken);
        }

        public Task<ILoadDocumentResult<SydalinImageDocument>> LoadDocumentPluginSmart(string fileName, IDocumentManager documentManager, SydalinImageDocument document,
            IDeserializeSpecific<SydalinImageDocument> deserializeSpecific, IRenderManager renderManager, ILayersManager layersManager,
            IUIController uiController, string originalImagePath, string originalImageName)
        {
            // Same as LoadDocument, except that the original image's path and name are passed on
            // after the token.
            return documentManager.LoadDocumentPluginSmart(fileName, document, _resultFactory, deserializeSpecific, renderManager, layersManager, uiController,
                document.CancellationToken, originalImagePath, originalImageName);
        }

        public IDeserializeDocumentResult UnpackDocument<U>(string path, IDocumentManager documentManager, ICacheManager cacheManager, IDocumentInfoFactory<U> infoFactory)
            where U : IDocumentInfo
        {
            return documentManager.DeserializeDocument(path, cacheManager, infoFactory);
        }

        public Task<IDeserializeDocumentResult> UnpackDocumentAsync<U>(string path, IDocumentManager documentManager, ITaskManager taskManager,
            ICacheManager cacheManager, IDocumentInfoFactory<U> infoFactory)
            where U : IDocumentInfo
        {
            return taskManager.ScheduleAsync(() => UnpackDocument(path, documentManager, cacheManager, infoFactory));
        }

        /// <summary>
        /// The image becomes the document's base layer (named Background) at its full size, the
        /// view is set up for it and rendered; a new document starts its history with the
        /// original image. A document whose history comes from elsewhere gets it afterwards.
        /// </summary>
        public async Task InitDocumentWithImageAsync(SydalinImageDocument document, IRenderManager renderManager, IMiplImage image, ImageInfo imageInfo,
            bool isNewDocument, CancellationToken token)
        {
            // An ImagePath the document already has wins; otherwise the file's full name is used,
            // which is null when imageInfo.FileInfo is null.
            document.SetImage(image, document.ImagePath ?? imageInfo.FileInfo?.FullName);
            IImageStorage imageStorage = document.ImageStorage;
            imageStorage.SetImageInfo(imageInfo);
            // The load state is given the same imageInfo before it is stored, so the storage and
            // the load state describe one image.
            ImageLoadState loadState = image.GetLoadState();
            loadState.ImageInfo = imageInfo;
            imageStorage.ImageState.SetImageLoadState(loadState);
            // The image state is initialised to the info's size before the storage updates its own
            // size.
            imageStorage.ImageState.InitImageState(imageInfo.ImageSize);
            imageStorage.UpdateImageSize();

            FlipRotateImageService flipRotateImageService = new FlipRotateImageService(document.HistoryService, document.LayersManager, renderManager, document.FlipRotateImageManager);
            // Render setup uses the document's token, while the layer load below uses the token
            // that was passed in.
            renderManager.SetupRender(imageStorage, document.ProcessingManager, flipRotateImageService, document.CancellationToken);

            // This check comes after storage and render setup, so a cancelled token still leaves
            // those changes in place.
            token.ThrowIfCancellationRequested();
            // Loads the base layer from document.ImagePath as set above, with a translated layer
            // name, and waits for it to render.
            await document.LayersManager.LoadImageWaitRenderAsync(document, document.ImagePath, TranslatorExtension.Translate("Background"), null, isNewDocument, token);
            if (isNewDocument)
            {
                // The first step is made only after the layer has loaded, so it records the
                // original image; the save checkpoint is set after it.
                document.HistoryService.CreateFirstStep();
                document.SetSaveCheckPoint();
            }
        }

        public string GetLoadingFileDocument(IEnumerable<string> fileNames)
        {
            // Files are opened in order until one matches; the result is null when none does or
            // the list is empty.
            return fileNames.FirstOrDefault(CheckLoadingFileDocument);
        }

        public List<string> GetLoadingFilesDocument(IEnumerable<string> filesPath)
        {
            // Keeps the input order; every existing path is opened as a zip.
            return filesPath.Where(CheckLoadingFileDocument).ToList();
        }

        /// <summary>
        /// True for a zip package that holds the document's Info.plist.
        /// </summary>
        public bool CheckLoadingFileDocument(string fileName)
        {
            if (!File.Exists(fileName))
            {
                return false;
            }

            try
            {
                using (ZipArchive archive = ZipFile.OpenRead(fileName))
                {
                    // The expected name uses forward slashes; the comparison below turns each
                    // backslash into '/', so an entry stored as
                    // ContentDirectory\MainFileDocumentName also matches.
                    string infoEntry = CacheManager.ContentDirectory + "/" + CacheManager.MainFileDocumentName;
                    return archive.Entries.Any(entry => entry.FullName.Replace('\\', '/') == infoEntry);
                }
            }
            catch (InvalidDataException)
            {
                // Only an invalid archive gives false here; other exceptions, such as access
                // errors, propagate to the caller.
                return false;
            }
        }

        /// <summary>
        /// The first file with a preset pack's extension.
        /// </summary>
        public string GetLoadingFilePresetPack(IEnumerable<string> fileNames)
        {
            List<string> extensions = AppStorages.AppSettings.ProcessingSettings.SupportedPresetPackExtentsions;
            // Path.GetExtension includes the leading dot, so a list entry matches only with its
            // dot; case is ignored, so ".ABC" matches ".abc". The result is null when no file
            // matches.
            return fileNames.FirstOrDefault(fileName => extensions.Any(extension => string.Equals(Path.GetExtension(fileName), extension, StringComparison.OrdinalIgnoreCase)));
        }
    }
}
