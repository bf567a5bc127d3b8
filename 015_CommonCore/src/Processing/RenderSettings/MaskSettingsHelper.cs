using Common.Core.Interfaces;
using Common.Infrastructure.Enums;

namespace Common.Core.Processing.RenderSettings
{
    /// <summary>
    /// Render settings after a mask changed; the mask is drawn over the image where it is shown.
    /// </summary>
    public class MaskSettingsHelper
    {
        private readonly LayersSettingsHelper _layersSettingsHelper = new LayersSettingsHelper();

        public RenderSetting CreateRenderSettingForZoom(IImageState imageState)
        {
            return _layersSettingsHelper.CreateRenderSettingForZoom(imageState, ProcessingRenderEnum.RenderMask, true);
        }

        public RenderSetting CreateRenderSettingForFitToScreen(IImageState imageState)
        {
            return _layersSettingsHelper.CreateRenderSettingForFitToScreen(imageState, ProcessingRenderEnum.RenderMask, imageState.GetImageSize(), true);
        }
    }
}
