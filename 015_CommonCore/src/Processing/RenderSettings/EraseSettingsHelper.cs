using Common.Core.Interfaces;
using MiplWrapper;

namespace Common.Core.Processing.RenderSettings
{
    /// <summary>
    /// Render settings of the erase session (renders like the brush's) and the inpainting method
    /// the program sets.
    /// </summary>
    public class EraseSettingsHelper : IEraseSettings
    {
        private readonly BrushSettingsHelper _brushSettingsHelper = new BrushSettingsHelper();

        public ImageInpaintMethodEnum ImageInpaintMethod { get; set; }

        public RenderSetting CreateRenderSettingForBrushZoom(IImageState imageState, bool isPart)
        {
            return _brushSettingsHelper.CreateRenderSettingForBrushZoom(imageState, isPart);
        }

        public RenderSetting CreateRenderSettingForBrushFitToScreen(IImageState imageState)
        {
            return _brushSettingsHelper.CreateRenderSettingForBrushFitToScreen(imageState);
        }
    }
}
