/*
 * Builds brush render settings by delegating to LayersSettingsHelper, always as abortable renders,
 * so a newer stroke's render can replace a pending one.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;

namespace Common.Core.Processing.RenderSettings
{
    /// <summary>
    /// Render settings while a brush paints: the zoom view redraws only what the stroke changed.
    /// </summary>
    public class BrushSettingsHelper
    {
        private readonly LayersSettingsHelper _layersSettingsHelper = new LayersSettingsHelper();

        public RenderSetting CreateRenderSettingForBrushZoom(IImageState imageState, bool isUpdatePart = true)
        {
            // With the default true, RenderCurrentPart redraws only the changed part; false
            // renders the whole visible zoom area.
            var processingRender = isUpdatePart ? ProcessingRenderEnum.RenderCurrentPart : ProcessingRenderEnum.NoSpecialFlag;
            return _layersSettingsHelper.CreateRenderSettingForZoom(imageState, processingRender, true);
        }

        public RenderSetting CreateRenderSettingForBrushFitToScreen(IImageState imageState)
        {
            // The fitted size comes from the full image size, and LayersSettingsHelper adds
            // RenderHistogram to the flag.
            return _layersSettingsHelper.CreateRenderSettingForFitToScreen(imageState, ProcessingRenderEnum.NoSpecialFlag, imageState.GetImageSize(), true);
        }
    }
}
