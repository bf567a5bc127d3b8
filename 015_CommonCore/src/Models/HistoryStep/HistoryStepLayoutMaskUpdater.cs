/*
 * Refreshes mask previews after a history step, either for every layer and filter in a document or
 * for a given list of IDs. When the image orientation has changed, every mask and all layer
 * previews are refreshed instead of only the listed IDs.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Interfaces.History;
using Common.Core.Managers;


namespace Common.Core.Models.HistoryStep
{
    internal class HistoryStepLayoutMaskUpdater : ILayoutMaskUpdater
    {
        public void UpdateAllMask(IImageDocument document, ILayersManager layersManager)
        {
            document.Layers.ToList().ForEach(layer =>
            {
                UpdateMasksPreview(document, layersManager, layer);
            });
        }

        /// <summary>
        /// The same preview call takes both layer IDs and filter IDs. Filters without a mask are
        /// skipped.
        /// </summary>
        private void UpdateMasksPreview(IImageDocument document, ILayersManager layersManager, ILayer layer)
        {
            if (layer.Mask != null)
            {
                layersManager.LayoutMaskUpdateOnlyPreview(document, layer.ID);
            }

            layer.FiltersGroup.Filters.ToList().ForEach(filter =>
            {
                if (filter.Mask != null)
                {
                    layersManager.LayoutMaskUpdateOnlyPreview(document, filter.ID);
                }
            });
        }

        /// <summary>
        /// When the orientation has changed, every mask is refreshed first and then the layer
        /// previews using the current flip-rotate info, and layoutIds is ignored. Otherwise only
        /// the listed IDs get their mask previews refreshed.
        /// </summary>
        public void UpdateMaskAndLayersPreview(
            IImageDocument document,
            ILayersManager layersManager,
            FlipRotateImageManager flipRotateImageManager,
            List<uint> layoutIds,
            bool orientationChanged)
        {
            if (orientationChanged)
            {
                UpdateAllMask(document, layersManager);
                layersManager.UpdateLayersPreviewAfterFlipRotate(document, flipRotateImageManager.FlipRotateInfo);
                return;
            }

            layoutIds.ForEach(layout => { layersManager.LayoutMaskUpdateOnlyPreview(document, layout); });
        }
    }
}
