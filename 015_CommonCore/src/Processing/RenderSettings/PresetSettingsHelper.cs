using System.Drawing;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Models.FlipRotate;

namespace Common.Core.Processing.RenderSettings
{
    /// <summary>
    /// The setting of a preset preview: a part of the image at the preview size.
    /// </summary>
    public class PresetSettingsHelper
    {
        private readonly LayersSettingsHelper _layersSettingsHelper = new LayersSettingsHelper();

        public RenderSetting CreateRenderSettingForPreset(FlipRotateInfo flipRotateInfo, Rectangle processingRectangle, Size previewSize)
        {
            return _layersSettingsHelper.Create(ProcessingRenderEnum.Thumbnail, processingRectangle, previewSize, flipRotateInfo, false, true);
        }
    }
}
