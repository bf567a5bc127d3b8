using System.Collections.Generic;
using Common.Core.Managers;

namespace Common.Core.Interfaces.History
{
    /// <summary>
    /// Refreshes mask and layer previews after a history step was applied.
    /// </summary>
    public interface ILayoutMaskUpdater
    {
        void UpdateAllMask(IImageDocument document, ILayersManager layersManager);

        void UpdateMaskAndLayersPreview(IImageDocument document, ILayersManager layersManager, FlipRotateImageManager flipRotateImageManager,
            List<uint> layoutIds, bool orientationChanged);
    }
}
