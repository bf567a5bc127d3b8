using Common.Core.DataModels;
using Common.Core.DataModels.Parameters;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Managers.Layers;
using Common.Core.Operations;
using Common.Core.Processing;
using Common.Infrastructure.Enums;
using MiplWrapper;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Media.Imaging;

namespace Common.Core.Managers.Special
{
    /// <summary>
    /// Layers manager without UI events: methods change the document through the base and return
    /// results to the caller.
    /// </summary>
    public class SimpleLayersManager : LayersManagerBase, ICommonLayersManager, IDisposable
    {
        private readonly IWorkspacesList _workspacesList;

        public SimpleLayersManager(IFiltersInfo filterInfo, IWorkspacesList workspacesList
            ,IFiltersGroupFactory filtersGroupFactory)
            : base(filterInfo, workspacesList, filtersGroupFactory)
        {
            _workspacesList = workspacesList;
        }

        public ILayer InitImage(
            IImageDocument document,
            string cacheNameImageFile,
            string layerName,
            MiplImageData middleImage, 
            CancellationToken cancellationToken)
        {
            // Unlike the Sydalin load, there is no middle image change, no workspace and no
            // cancellation checks; middleImage is ignored.
            ILayer layer = AddInitialImageLayer(document, cacheNameImageFile, layerName);
            SetCurrentLayerBase(document, layer.ID);
            AddInitialFilters(document, layer, cancellationToken);

            return layer;
        }

        /// <summary>
        /// Задаёт имя слоя
        /// </summary>
        /// <param name="layerID">идентификатор слоя</param>
        public void SetLayerName(IImageDocument document, uint layerID, string name)
        {
            ILayer layer = GetLayer(document, layerID);
            // An unknown layer ID is ignored without an error.
            if (layer == null) return;
            SetLayerNameBase(layer, name);
        }

        /// <summary>
        /// Добавляет фильтр на конвейер слоя
        /// </summary>
        /// <param name="document">идентификатор</param>
        /// <param name="layerID">картинки идентификатор слоя</param>
        /// <param name="filterType">тип фильтра</param>
        public IFilterDTO AddFilter(IImageDocument document, uint layerID, FilterType filterType,
            IFilterDTO historyFilter = null)
        {
            // Returns null when the layer does not exist, so callers must handle a null DTO.
            if (GetLayer(document, layerID) == null) return null;
            return AddFilterBase(document, layerID, filterType, historyFilter);
        }

        /// <summary>
        /// Задаёт значение в эффекте с нотификацией
        /// </summary>
        /// <param name="document">идентификатор</param>
        /// <param name="effect">Объект эффекта фильтра</param>
        public bool SetEffectParameter(IImageDocument document, IEffectDTO effect, double value)
        {
            // Only the effect named "MIPLLensCorrectionEffect" is passed to the base as a
            // distortion; the match is exact and case-sensitive.
            bool isDistortion = effect.EffectName == "MIPLLensCorrectionEffect";
            SetEffectParameterBase(document, effect, value, isDistortion);
            // Always returns true, whatever the base did.
            return true;
        }


        /// <summary>
        /// Задаёт значение в эффекте  с нотификацией
        /// </summary>
        /// <param name="document">идентификатор</param>
        /// <param name="effect">Объект эффекта фильтра</param>
        /// <param name="historyEffect">Объект эффекта фильтра состояния истории</param>
        public bool SetEffectParameter(IImageDocument document, IEffectDTO effect, IEffectDTO historyEffect)
        {
            bool isDistortion = effect.EffectName == "MIPLLensCorrectionEffect";
            SetEffectParameterBase(document, effect, historyEffect, isDistortion);
            return true;
        }


        /// <summary>
        /// Перемещает фильтр
        /// </summary>
        /// <param name="document">идентификатор</param>
        /// <param name="filterID">идентификатор передвигаемого фильтра</param>
        public void MoveFilter(IImageDocument document, uint layerID, uint filterID, uint moveOverFilterID)
        {
            if (GetLayer(document, layerID) == null) return;
            // Both the layer and the filter must exist; otherwise the move is skipped without an
            // error.
            if (GetFilter(document, layerID, filterID) == null) return;
            MoveFilterBase(document, layerID, filterID, moveOverFilterID);
        }

        /// <summary>
        /// Задаёт маску
        /// </summary>
        /// <param name="document">идентификатор</param>
        /// <param name="mask">вектор маски</param>
        public void SetMask(IImageDocument document, ILayout layout, List<byte> mask)
        {
            SetMaskBase(document, layout, mask);
        }

        /// <summary>
        /// Включает/отключает фильтр
        /// </summary>
        /// <param name="document">идентификатор</param>
        /// <param name="layerID">идентификатор слоя</param>
        /// <param name="filterID">идентификатор фильтра</param>
        /// <param name="isEnable">true - включен</param>
        public void SetFilterEnabled(IImageDocument document, uint layerID, uint filterID, bool isEnable)
        {
            SetFilterEnabledBase(document, layerID, filterID, isEnable);
        }

        /// <summary>
        /// Удаляет слой
        /// </summary>
        /// <param name="document">идентификатор</param>
        /// <param name="layerID">идентификатор удаляемого слоя</param>
        public void RemoveLayer(IImageDocument document, uint layerID)
        {
            RemoveLayerBase(document, layerID);
        }

        /// <summary>
        /// Удаляет фильтр
        /// </summary>
        /// <param name="document">идентификатор</param>
        /// <param name="layerID">идентификатор слоя</param>
        /// <param name="filterID">идентификатор удаляемого фильтра</param>
        public void RemoveFilter(IImageDocument document, uint layerID, uint filterID, CancellationToken cancellationToken)
        {
            ILayer layer = GetLayer(document, layerID);
            // The layer is passed to the base even when the lookup returns null.
            RemoveFilterBase(document, layer, filterID, cancellationToken);
        }

        /// <summary>
        /// Задаёт суммарную интенсивность всех фильтров
        /// </summary>
        /// <param name="document">идентификатор</param>
        /// <param name="layerID">идентификатор слоя</param>
        /// <param name="newAmount">суммарная интенсивность всех фильтров (от 0 до 1)</param>
        public void SetFiltersAmount(IImageDocument document, uint layerID, double newAmount)
        {
            SetFiltersAmountBase(document, layerID, newAmount);
        }

        /// <summary>
        /// Изменяет тип смешивания (BlendMode) указанного фильтра
        /// </summary>
        /// <param name="document">идентификатор</param>
        /// <param name="layerID">идентификатор слоя</param>
        /// <param name="filterID">идентификатор фильтра</param>
        /// <param name="blendMode">новый тип смешивания</param>
        public void SetFilterBlendMode(IImageDocument document, uint layerID, uint filterID, MiplBlendMode blendMode)
        {
            SetFilterBlendModeBase(document, layerID, filterID, blendMode);
        }

        /// <summary>
        /// Изменяет прозрачность (Opacity) указанного фильтра
        /// </summary>
        /// <param name="document">идентификатор</param>
        /// <param name="layerID">идентификатор слоя</param>
        /// <param name="filterID">идентификатор фильтра</param>
        /// <param name="opacity">новая прозрачность</param>
        public void SetFilterOpacity(IImageDocument document, uint layerID, uint filterID, double opacity)
        {
            SetFilterOpacityBase(document, layerID, filterID, opacity);
        }

        /// <summary>
        /// Задаёт дополниельную информацию об эффекте
        /// </summary>
        /// <param name="document">идентификатор</param>
        /// <param name="effect">эффект</param>
        /// <param name="optionalDataInfo">дополнительная информация</param>
        public void SetParameterOptionalDataInfo(IImageDocument document, IEffectDTO effect, string optionalDataInfo)
        {
            SetParameterOptionalDataInfoBase(document, effect, optionalDataInfo);
        }

        public void SetParameterOptionalData(IImageDocument document, IEffectDTO effect, object optionalData,
            CancellationToken cancellationToken)
        {
            SetParameterOptionalDataBase(document, effect, optionalData, cancellationToken);
        }

        /// <summary>
        /// Задаёт текущий слой
        /// </summary>
        /// <param name="document">идентификатор</param>
        /// <param name="layerID">идентификатор слоя</param>
        public void SetCurrentLayer(IImageDocument document, uint layerID)
        {
            SetCurrentLayerBase(document, layerID);
            // Changing the current layer also updates which layers are enabled, based on the new
            // current layer.
            ChangeLayersEnabled(document, document.CurrentLayer);
        }

        public void ChangeLayerEnabled(IImageDocument document, uint layerID)
        {
            ChangeLayerEnabledBase(document, layerID);
        }

        /// <summary>
        /// Добавляет слой-эффект после указанного слоя
        /// </summary>
        /// <param name="document">документ</param>
        /// <param name="afterLayerID">id слоя, после которого добавляем слой</param>
        public virtual ILayer AddAdjustmentLayerAfterLayer(IImageDocument document, uint afterLayerID, CancellationToken cancellationToken, uint? id = null)
        {
            ILayer layer = AddAdjustmentLayerAfterLayerBase(document, afterLayerID, id);
            // A null id means a new layer, which gets a filter group; a given id is taken as
            // restoring a layer that brings its own group.
            if (id == null)
            {
                CreateFilterGroup(document, layer);
            }
            return layer;
        }


        /// <summary>
        /// Добавляет слой-изображение после указанного слоя
        /// </summary>
        /// <param name="document">документ</param>
        /// <param name="parameters"></param>
        /// <param name="cancellationToken"></param>
        public virtual ILayer AddImageLayerAfterLayer(IImageDocument document, AddImageLayerParameters parameters, CancellationToken cancellationToken)
        {
            // Read before the image check: a layer without HistoryId is new and gets a filter
            // group.
            bool createFilterGroup = parameters.HistoryId == null;
            if (parameters.MiplImage == null)
                return null;
            ILayer layer = AddImageLayerAfterLayerBase(document, parameters, cancellationToken, false);
            if (createFilterGroup)
            {
                CreateFilterGroup(document, layer);
            }
            return layer;
        }

        /// <summary>
        /// Меняет порядок рисования слоёв
        /// </summary>
        /// <param name="document">идентификатор слоя</param>
        /// <param name="layerID">идентификатор перемещаемого слоя</param>
        /// <param name="moveOverLayerID">идентификатор слоя позади которого перемещается слой</param>
        public void MoveLayer(IImageDocument document, uint layerID, uint moveOverLayerID)
        {
            MoveLayerBase(document, layerID, moveOverLayerID);
            // Layer order affects which layers are enabled, so they are recomputed after each
            // move.
            ChangeLayersEnabled(document, document.CurrentLayer);
        }

        /// <summary>
        /// Задаёт прозрачность слоя
        /// </summary>
        /// <param name="document">идентификатор</param>
        /// <param name="layerID">идентификатор слоя</param>
        /// <param name="opacity">прозрачность слоя (от 0 до 1)</param>
        public void SetLayerOpacity(IImageDocument document, uint layerID, double opacity)
        {
            SetLayerOpacityBase(document, layerID, opacity);
        }

        /// <summary>
        /// Изменяет тип сведения (BlendMode) указанного слоя
        /// </summary>
        /// <param name="document">идентификатор</param>
        /// <param name="layerID">идентификатор слоя</param>
        /// <param name="blendMode">новый тип смешивания</param>
        public void SetLayerBlendMode(IImageDocument document, uint layerID, MiplBlendMode blendMode)
        {
            SetLayerBlendModeBase(document, layerID, blendMode);
        }

        public void SetTransformMatrixFromDocument(IImageDocument document, SetTransformMatrixParameters parameters)
        {
            // Always forces preview processing, overwriting whatever the caller set in parameters.
            parameters.IsPreviewProcessing = true;
            SetTransformMatrixBase(document, parameters);
        }


        /// <summary>
        /// Изменяет размер холста
        /// </summary>
        /// <param name="oldCanvasSize"></param>
        public void ChangeCanvasSize(IImageDocument document, Size oldCanvasSize)
        {
            // Takes a snapshot of the current layer list, so layers added later are not resized by
            // this operation.
            ChangeCanvasSizeOperation operation = new ChangeCanvasSizeOperation(oldCanvasSize, document.Layers.ToList());
            // With no processing manager on the document, the resize is silently dropped.
            document.ProcessingManager?.EnqueueOperationMain(operation);
        }

        protected override BitmapSource LoadingPreview(string imagePath, CancellationToken cancellationToken)
        {
            // Always returns null: this manager builds no loading preview.
            return null;
        }

        protected IFiltersGroupDTO CreateFilterGroup(IImageDocument document, ILayer layer)
        {
            if (layer == null) return null;
            // Uses the first workspace in the list, or null when the list is empty.
            var workSpace = _workspacesList.Workspaces.FirstOrDefault();
            return CreateFilterGroupBase(document, layer, workSpace);
        }

        public void UpdateFilterGroup(IImageDocument document, uint layerID, IFiltersGroupDTO presetData, CancellationToken cancellationToken)
        {
            // Passes false as the last argument, where the Sydalin manager passes true, and runs
            // outside any BeginUpdate/EndUpdate batch.
            if (presetData != null)
                ForceSetPresetBase(document, layerID, presetData, cancellationToken, false);
        }
    }
}
