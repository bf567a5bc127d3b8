using System.Drawing;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;

namespace Common.Core.Processing.RenderSettings
{
    /// <summary>
    /// Render settings of the crop tool. They are not dropped for newer renders, since each
    /// follows a crop change.
    /// </summary>
    public class CropSettingsHelper
    {
        private readonly LayersSettingsHelper _layersSettingsHelper = new LayersSettingsHelper();

        public RenderSetting CreateRenderSettingForFitToScreen(ProcessingRenderEnum processingRender, IImageStorage imageStorage, ICropAdjustment cropAdjustment)
        {
            var imageState = imageStorage.ImageState;
            return _layersSettingsHelper.CreateRenderSettingForFitToScreen(imageState, processingRender, imageState.GetImageSize(), false);
        }

        public RenderSetting CreateRenderSettingForZoom(IImageState imageState)
        {
            return _layersSettingsHelper.CreateRenderSettingForZoom(imageState, false);
        }

        /// <summary>
        /// The whole uncropped image fitted to the view, which the crop tool shows around the crop.
        /// </summary>
        public RenderSetting CreateRenderSettingForFitToScreenWithoutCrop(IImageStorage imageStorage)
        {
            var imageState = imageStorage.ImageState;
            var flipRotateInfo = imageStorage.FlipRotateInfo;
            var imageSize = imageStorage.ImageInfo.ImageSize;
            var shownSize = LayersSettingsHelper.ToSource(imageSize, flipRotateInfo);
            var size = LayersSettingsHelper.ToSource(imageState.GetFitToScreenImageSize(shownSize), flipRotateInfo);
            return _layersSettingsHelper.Create(ProcessingRenderEnum.RenderOriginal, new Rectangle(Point.Empty, imageSize), size, flipRotateInfo, false, false, isApplyCrop: false);
        }
    }
}
