using Common.Core.Interfaces;
using Common.Infrastructure.Enums;

namespace Common.Core.Processing.RenderSettings
{
    /// <summary>
    /// Render settings of the clone and stamp tool, which renders the zoom view.
    /// </summary>
    public class CloneAndStampSettingsHelper
    {
        private readonly LayersSettingsHelper _layersSettingsHelper = new LayersSettingsHelper();

        /// <summary>
        /// Without a render type the whole zoom view is rendered.
        /// </summary>
        public RenderSetting CreateRenderSetting(IImageState imageState, ProcessingRenderEnum? processingRender)
        {
            return _layersSettingsHelper.CreateRenderSettingForZoom(imageState, processingRender ?? ProcessingRenderEnum.NoSpecialFlag, true);
        }
    }
}
