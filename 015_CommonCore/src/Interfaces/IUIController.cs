/*
 * Declares notifications from the document to the views about layers, filters, effects, masks,
 * flip and rotate, image loading, rendering, workspaces and history, by id or by object.
 */
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using Common.Core.DataModels;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Models.FlipRotate;
using MiplWrapper;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// Tells the views about changes to the document.
    /// </summary>
    public interface IUIController
    {
        void RaiseCurrentLayerChanged(ILayer layer);

        void RaiseCurrentLayoutChanged(ILayout layout);

        void RaiseCurrentFilterChanged(IFilterDTO filter);

        /// <summary>
        /// The new layer comes with the id of the layer it follows.
        /// </summary>
        void RaiseLayerAdded(ILayer layer, uint afterLayerID);

        void RaiseLayerRemoved(uint layerID);

        /// <summary>
        /// Moves name the moved layer or filter and the one it goes over.
        /// </summary>
        void RaiseLayerMoved(uint layerID, uint moveOverLayerID);

        void RaiseLayerNameChanged(uint layerID, string name);

        /// <summary>
        /// Opacity and filter amount arrive as doubles.
        /// </summary>
        void RaiseLayerOpacityChanged(ILayer layer, double opacity);

        void RaiseLayerBlendModeChanged(ILayer layer, MiplBlendMode blendMode);

        void RaiseLayerEnabledChanged(ILayer layer);

        void RaiseLayerPreviewImageChanged(uint layerID);

        /// <summary>
        /// Mask changes carry the new mask as a BitmapSource.
        /// </summary>
        void RaiseLayerMaskChanged(uint layerID, BitmapSource mask);

        void RaiseFilterMaskChanged(uint filterID, BitmapSource mask);

        void RaiseFiltersInLayerChanged(ILayer layer);

        void RaiseFiltersAmountChanged(ILayer layer, double amount);

        /// <summary>
        /// scrollToFilter is optional and defaults to null.
        /// </summary>
        void RaiseFiltersGroupChanged(uint layerID, IFiltersGroupDTO filtersGroup, IFilterDTO scrollToFilter = null);

        void RaiseFilterUpdated(uint layerID, IFilterDTO filter);

        void RaiseFilterChanged(ILayer layer, IFilterDTO filter);

        void RaiseFilterMoved(uint layerID, uint filterID, uint moveOverFilterID);

        void RaiseFilterRemoved(uint layerID, uint filterID);

        void RaiseEffectUpdated(uint layerID, uint filterID, IEffectDTO effect);

        void RaiseReinitBrush(uint filterID);

        void RaiseFlipRotateChanged(FlipRotateInfo flipRotateInfo);

        void ImageMappingModeChanged(ImageMappingModes imageMappingMode);

        void RaiseImageLoadStateChanged(ImageLoadState state);

        void RaiseRenderStarted();

        void RaiseRenderFinished();

        void RaiseWorkspacesListChanged();

        /// <summary>
        /// StartDocumentLoad and StopDocumentLoad come in a pair, and so do the history step Start
        /// and Stop calls.
        /// </summary>
        void StartDocumentLoad();

        void StopDocumentLoad();

        void UpdatePresetsPreview();

        void StartHistoryStepChange();

        void StopHistoryStepChange();

        /// <summary>
        /// Steps arrive as a sequence of step infos, and the current step is named by a string id.
        /// </summary>
        void HistoryStepsChanged(IEnumerable<IHistoryStepInfo> steps);

        void HistoryCurrentStepChanged(string stepID);

        void HistoryUserChangedStep(bool canUpdate);

    }
}
