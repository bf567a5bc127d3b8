using System.Drawing;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;

namespace Common.Core.Processing.RenderSettings
{
    /// <summary>
    /// The setting of an export: the whole image, cropped and turned, at the size to write.
    /// </summary>
    public class ExportSettingsHelper
    {
        private readonly LayersSettingsHelper _layersSettingsHelper = new LayersSettingsHelper();

        public RenderSetting CreateRenderSettingForExport(IImageStorage imageStorage, Size resultSize)
        {
            var roi = new Rectangle(Point.Empty, imageStorage.ImageInfo.ImageSize);
            return _layersSettingsHelper.Create(ProcessingRenderEnum.NoSpecialFlag, roi, resultSize, imageStorage.FlipRotateInfo, false, false, isExportMode: true);
        }
    }
}
