using System.Drawing;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Models.FlipRotate;

namespace Common.Core.Processing.RenderSettings
{
    /// <summary>
    /// The setting of a batch preview: the whole image at the target size.
    /// </summary>
    public class BatchSettingsHelper
    {
        private readonly LayersSettingsHelper _layersSettingsHelper = new LayersSettingsHelper();

        public RenderSetting CreateRenderSettingForPreview(FlipRotateInfo flipRotateInfo, Size originalSize, Size targetSize)
        {
            return _layersSettingsHelper.Create(ProcessingRenderEnum.Thumbnail, new Rectangle(Point.Empty, originalSize), targetSize, flipRotateInfo, false, false);
        }
    }
}
