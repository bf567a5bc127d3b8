using Common.Core.Processing;
using MiplWrapper;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// The erase tool's inpainting method and the render settings of its brush.
    /// </summary>
    public interface IEraseSettings
    {
        ImageInpaintMethodEnum ImageInpaintMethod { get; set; }

        RenderSetting CreateRenderSettingForBrushZoom(IImageState imageState, bool isPart);

        RenderSetting CreateRenderSettingForBrushFitToScreen(IImageState imageState);
    }
}
