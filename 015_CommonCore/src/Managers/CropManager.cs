/*
 * Applies or clears a crop on a document and renders the uncropped image on request. CropImage
 * stores the adjustment and recomputes the image size. It then queues a CropOperation on the main
 * processings and returns a task that finishes when both the fit-to-screen and zoom renders have
 * finished. GetImageWithoutCropAsync renders a temporary copy of the main processing with settings
 * that leave out the crop.
 */
using System.Threading;
using System.Threading.Tasks;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Settings;
using Common.Core.Operations;
using Common.Core.Processing;
using Common.Core.Processing.RenderSettings;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;

namespace Common.Core.Managers
{
    public class CropManager
    {
        private readonly IProcessingSettings _processingSettings;
        private readonly CropSettingsHelper _cropSettingsHelper;

        public CropManager(IProcessingSettings processingSettings)
        {
            _processingSettings = processingSettings.OrThrowIfNull(nameof(processingSettings));
            _cropSettingsHelper = new CropSettingsHelper();
        }

        public Task CropImage(IImageDocument document, ICropAdjustment cropAdjustment, CancellationToken cancellationToken)
        {
            // Set first because the size update and both render settings below read the storage.
            document.ImageStorage.CropAdjustment = cropAdjustment;

            if(cropAdjustment == null)
            {
                // Reset image size, because size is not automatically reset if CropAdjustment is null
                document.ImageStorage.SetImageSize(document.ImageStorage.ImageInfo.ImageSize);
            }

            // Recomputes the size for the new crop; null is passed where FlipRotateImageManager
            // passes its FlipRotateInfo.
            document.ImageStorage.UpdateImageSize(null);

            // Both settings are built after the size update, so they use the new dimensions.
            var fitToScreenSetting = _cropSettingsHelper.CreateRenderSettingForFitToScreen(ProcessingRenderEnum.RenderOriginal, document.ImageStorage, cropAdjustment);
            var zoomSetting = _cropSettingsHelper.CreateRenderSettingForZoom(document.ImageStorage.ImageState);
            
            // Queued before the renders are requested, so the renders follow the crop.
            document.ProcessingManager.EnqueueOperationAllMain(new CropOperation(cropAdjustment));
            return AddRenderLayerOperationWait(document.ProcessingManager, fitToScreenSetting, zoomSetting, cancellationToken);
        }
        public Task<ImageVary> GetImageWithoutCropAsync(IImageDocument document)
        {
            return RenderImageWithoutCropAsync(document.ProcessingManager, document.ImageStorage,
                _cropSettingsHelper, _processingSettings);
        }

        /// <summary>
        /// The pause callback runs on the main processing with that processing as its argument. It
        /// copies it, renders the copy with the no-crop fit-to-screen settings, unregisters the
        /// copy and returns its current image; the using block disposes the copy.
        /// </summary>
        private static Task<ImageVary> RenderImageWithoutCropAsync(IProcessingManager processingManager,
            IImageStorage imageStorage, CropSettingsHelper settingsHelper, IProcessingSettings settings)
        {
            var pauseOperation = new PauseOperation<ImageVary>((processing) =>
            {
                using (var copyProcessing = processingManager.CreateCopyProcessing(processing, ProcessingTypeEnum.CopyMain, settings))
                {
                    var renderSetting = settingsHelper.CreateRenderSettingForFitToScreenWithoutCrop(imageStorage);
                    // Result blocks inside the pause until the copy's render has finished.
                    var result = processingManager.AddRenderOperationCopyProcessingAsync(copyProcessing, renderSetting).Result;
                    var resultImage = result.ImageCurrent;
                    processingManager.UnregisterProcessing(copyProcessing);
                    return resultImage;
                }
            });

            return processingManager.EnqueueOperationMainAsync(pauseOperation);
        }

        private Task AddRenderLayerOperationWait(IProcessingManager processingManager, RenderSetting fitToScreenSetting,
            RenderSetting zoomSetting, CancellationToken cancellationToken)
        {
            // The zoom render passes true as its extra argument; the combined task completes only
            // when both renders have completed.
            var task = Task.WhenAll(
                processingManager.AddRenderOperationFitToScreenAsync(fitToScreenSetting),
                processingManager.AddRenderOperationZoomAsync(zoomSetting, true));

            task.ConfigureAwait(false);
            return task;
        }
    }
}
