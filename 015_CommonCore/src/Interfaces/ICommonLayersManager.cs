/*
 * Lists the layer and filter edits shared by layer managers. Every call takes the document to work
 * on, and most address a layer, and within it a filter, by uint ID.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using Common.Core.DataModels.Parameters;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Enums;
using MiplWrapper;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// The layer and filter edits that both the full and the preview layers managers carry out.
    /// </summary>
    public interface ICommonLayersManager
    {
        void SetCurrentLayer(IImageDocument document, uint layerID);

        /// <summary>
        /// The new adjustment layer goes after the layer afterLayerID; id is optional and null when
        /// the caller gives none.
        /// </summary>
        ILayer AddAdjustmentLayerAfterLayer(IImageDocument document, uint afterLayerID, CancellationToken cancellationToken, uint? id = null);

        ILayer AddImageLayerAfterLayer(IImageDocument document, AddImageLayerParameters parameters, CancellationToken cancellationToken);

        void RemoveLayer(IImageDocument document, uint layerID);

        /// <summary>
        /// moveOverLayerID names the layer to move over, in the same way as MoveFilter's
        /// moveOverFilterID.
        /// </summary>
        void MoveLayer(IImageDocument document, uint layerID, uint moveOverLayerID);

        void SetLayerName(IImageDocument document, uint layerID, string name);

        void SetLayerOpacity(IImageDocument document, uint layerID, double opacity);

        void ChangeLayerEnabled(IImageDocument document, uint layerID);

        void SetLayerBlendMode(IImageDocument document, uint layerID, MiplBlendMode blendMode);

        void SetMask(IImageDocument document, ILayout layout, List<byte> mask);

        void SetTransformMatrixFromDocument(IImageDocument document, SetTransformMatrixParameters parameters);

        void ChangeCanvasSize(IImageDocument document, Size oldCanvasSize);

        Size GetPreferredCanvasSize(IImageDocument document);

        void UpdateFilterGroup(IImageDocument document, uint layerID, IFiltersGroupDTO presetData, CancellationToken cancellationToken);

        /// <summary>
        /// historyFilter is optional and null by default; AddFilter returns the DTO of a filter.
        /// </summary>
        IFilterDTO AddFilter(IImageDocument document, uint layerID, FilterType filterType, IFilterDTO historyFilter = null);

        void RemoveFilter(IImageDocument document, uint layerID, uint filterID, CancellationToken cancellationToken);

        void MoveFilter(IImageDocument document, uint layerID, uint filterID, uint moveOverFilterID);

        void SetFiltersAmount(IImageDocument document, uint layerID, double newAmount);

        void SetFilterOpacity(IImageDocument document, uint layerID, uint filterID, double opacity);

        void SetFilterBlendMode(IImageDocument document, uint layerID, uint filterID, MiplBlendMode blendMode);

        void SetFilterEnabled(IImageDocument document, uint layerID, uint filterID, bool isEnable);

        /// <summary>
        /// SetEffectParameter is overloaded: one form takes a new double value, the other another
        /// effect DTO, and both return a bool.
        /// </summary>
        bool SetEffectParameter(IImageDocument document, IEffectDTO effect, double value);

        bool SetEffectParameter(IImageDocument document, IEffectDTO effect, IEffectDTO historyEffect);

        /// <summary>
        /// The only calls that take a cancellation token are the two layer-adding calls,
        /// UpdateFilterGroup, RemoveFilter and SetParameterOptionalData.
        /// </summary>
        void SetParameterOptionalData(IImageDocument document, IEffectDTO effect, object optionalData, CancellationToken cancellationToken);

        void SetParameterOptionalDataInfo(IImageDocument document, IEffectDTO effect, string optionalDataInfo);
    }
}
