using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using Common.Core.DataModels;
using Common.Core.DataModels.Parameters;
using Common.Core.Enums;
using Common.Core.Helpers;
using Common.Core.Interfaces.Filters;
using Common.Core.Operations;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Models.FlipRotate;
using MiplWrapper;
using Color = System.Windows.Media.Color;
using Point = System.Windows.Point;
using static Common.Core.Helpers.StatisticsHelper;
using ILayer = Common.Core.Interfaces.ILayer;
using ILayout = Common.Core.Interfaces.ILayout;
using Rectangle = System.Drawing.Rectangle;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// Main contract for layer, filter, mask and render operations on a document; almost every call
    /// takes the document it acts on.
    /// </summary>
    public interface ILayersManager : ICommonLayersManager, IDisposable
    {
        /// <summary>
        /// Форсирует полный рендер до текущего состояния
        /// </summary>
        /// <param name="document"></param>
        /// <param name="cancellationToken"></param>
        void ForceRenderCurrentState(IImageDocument document, CancellationToken cancellationToken);

        /// <summary>
        /// Запрос на копирование процессора из Zoom
        /// </summary>
        /// <param name="document"></param>
        Task CopyProcessorFromZoomAsync(IImageDocument document);

        /// <summary>
        /// Добавить выбранный фильтр на иображение
        /// </summary>
        /// <param name="document"></param>
        /// <param name="filterType"></param>
        /// <returns>Возвращает IFilterDTO, если добавилось; нулл, если фильтр слишком высокого уровня</returns>
        IFilterDTO AddFilter(IImageDocument document, FilterType filterType);

        /// <summary>
        /// Проверка существования фильтра
        /// </summary>
        /// <param name="document"></param>
        /// <param name="filterType"></param>
        bool CheckFilterExist(IImageDocument document, FilterType filterType);

        /// <summary>
        /// Возвращает слой по id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        ILayer GetLayer(IImageDocument document, uint id);

        /// <summary>
        /// Выполнить список операций с LayerManager в 1й сессии рендера
        /// </summary>
        /// <param name="operations"></param>
        void BatchLayerOperationRequested(IImageDocument document, IEnumerable<ProcessingOperation> operations);

        /// <summary>
        /// Изменение активности слоя
        /// </summary>
        /// <param name="layerID"></param>
        void ChangeLayerEnabled(IImageDocument document, uint layerID);

        /// <summary>
        /// Добавить новый слой AdjustmentLayer после текущего слоя, установить этот новый слой как текущий
        /// </summary>
        ILayer AddAdjustmentLayerAfterCurrent(IImageDocument document, CancellationToken cancellationToken);

        /// <summary>
        /// Добавить новый слой после текущего слоя, установить этот новый слой как текущий
        /// </summary>
        ILayer AddImageLayerAfterCurrent(IImageDocument document, IMiplImage image, string layerName, string fileName, CancellationToken cancellationToken);

        /// <summary>
        /// Добавить слой-копию AdjustmentLayer после входного layerToCopy
        /// </summary>
        void AddCopyAdjustmentLayerAfter(IImageDocument document, ILayer layerToCopy, CancellationToken cancellationToken);

        /// <summary>
        /// Добавить слой-копию ImageLayer после входного layerToCopy
        /// </summary>
        void AddCopyImageLayerAfter(IImageDocument document, ILayer layerToCopy, IMiplImage image, CancellationToken cancellationToken);
        /// <summary>
        /// Makes the layout with the given id current in the document.
        /// </summary>
        void SetCurrentLayout(IImageDocument document, uint layoutID);

        void SetCurrentModeLayout(IImageDocument document);

        /// <summary>
        /// Создать копии слоев нужно для:
        /// - отката при удачном изменении настроек , когда мы замещаем текущие слои на их копии
        /// - для Сброса действует наоборот
        /// </summary>
        /// <returns>Возвращает массив клонов слоев</returns>
        List<ILayer> CloneLayers(IImageDocument document);

        /// <summary>
        /// Изменение статуса на оригинальная текстура была изменена
        /// </summary>
        void SetLayerOriginalTextureModyfied(IImageDocument document, uint layerID);

        /// <summary>
        /// Подготовить физ.примениение DodgeBurn
        /// </summary>
        /// <param name="layerID"></param>
        /// <param name="filterDodgeBurnID"></param>
        void PrepareFilterDodgeBurn(IImageDocument document, uint layerID, uint filterDodgeBurnID);

        /// <summary>
        /// Получить IFilterDTO с фильтром в зависимости от типа
        /// </summary>
        /// <param name="filterDodgeBurn"></param>
        /// <returns></returns>
        IFilterDTO GetFilterDodgeBurn(IFilterDTO filterDodgeBurn);

        /// <summary>
        /// Получить фильтры в зависимости от слоя
        /// </summary>
        /// <param name="parentLayer"></param>
        /// <returns></returns>
        List<IFilterDTO> GetFiltersDodgeBurn(ILayer parentLayer);

        /// <summary>
        /// Returns the lens correction filter of the layer; the GetOrCreate variant adds one when
        /// none exists.
        /// </summary>
        IFilterDTO GetLensCorrectionFilter(IImageDocument document, uint layerID, CancellationToken cancellationToken);

        IFilterDTO GetOrCreateLensCorrectionFilter(IImageDocument document, uint layerID, CancellationToken cancellationToken);

        /// <summary>
        /// Клонировать фильтры для нового пресета
        /// </summary>
        /// <param name="document"></param>
        /// <param name="layerID"></param>
        /// <returns></returns>
        IFiltersGroupDTO CloneFiltersGroupForNewPreset(IImageDocument document, uint layerID);

        /// <summary>
        /// Reports whether the given layer may hold a lens correction filter.
        /// </summary>
        bool IsCanContainLensCorrectionFilter(IImageDocument document, uint layerID);

        /// <summary>
        /// These three checks run asynchronously, so await them before acting on their result.
        /// </summary>
        Task<bool> GetLayerHasSkyAsync(IImageDocument document, uint layerID);

        Task<bool> GetLayerHasSkinAsync(IImageDocument document, uint layerID);

        Task<bool> GetLayerHasPortraitAsync(IImageDocument document, uint layerID);

        /// <summary>
        /// Обновление маски слоя
        /// </summary>
        /// <param name="idLayout"></param>
        void LayoutMaskUpdate(IImageDocument document, uint idLayout);

        /// <summary>
        /// Обновление маски слоя только Preview
        /// </summary>
        /// <param name="idLayout"></param>
        void LayoutMaskUpdateOnlyPreview(IImageDocument document, uint idLayout);

        /// <summary>
        /// Обновление кеша маски слоя
        /// </summary>
        /// <param name="idLayout"></param>
        void LayoutMaskCacheUpdate(IImageDocument document, uint idLayout);

        /// <summary>
        /// Действия с текущим слоем
        /// </summary>
        /// <param name="operations"></param>
        Task<IRenderResult[]> LayerOperationsWaitRenderAsync(IImageDocument document, IEnumerable<ProcessingOperation> operations, CancellationToken cancellationToken);

        /// <summary>
        /// Загружает новое изображение, добавление нового слоя, установить имя слоя, установить первоночальные размеры слоя, инициализировать для этого слоя начальные параметры фильтра, вызвать событие ImageChanged
        /// </summary>
        /// <param name="pathToFile"></param>
        /// <returns>Возвращает первоначальные размеры изображения</returns>
        Task<ILayer> LoadImageWaitRenderAsync(IImageDocument document, string pathToFile, string layerName, MiplImageData middleImage, bool isNewDocument, CancellationToken cancellationToken);

        /// <summary>
        /// перемещение фильтра
        /// </summary>
        /// <param name="filterID"></param>
        /// <param name="moveOverFilterID"></param>
        void MoveFilter(IImageDocument document, uint filterID, uint moveOverFilterID);

        /// <summary>
        ///  Сброс фильтра
        /// </summary>
        /// <param name="layerID"></param>
        /// <param name="filterID"></param>
        void ResetFilter(IImageDocument document, uint layerID, uint filterID, CancellationToken cancellationToken);

        /// <summary>
        ///  Сброс всех фильтров
        /// </summary>
        void ResetAllFilters(IImageDocument document, uint layerID, CancellationToken cancellationToken);

        /// <summary>
        /// Предпоказ изменения параметра эффекта - методом 2-х сторонней синхронизации с DevelopReady (драйвером)
        /// </summary>
        /// <param name="effect"></param>
        /// <param name="value"></param>
        /// <param name="pixelsType"></param>
        void PreviewSetEffectParameter(IImageDocument document, IEffectDTO effect, double value, OverlayPixelsTypeEnum pixelsType = OverlayPixelsTypeEnum.None);

        /// <summary>
        /// Предпоказ изменений параметров эффектов
        /// </summary>
        void PreviewSetEffectsParameters(IImageDocument document, IList<(IEffectDTO effect, double value)> effectValuePairs);

        /// <summary>
        ///  Предпоказ установки величины Amount активного фильтра
        /// </summary>
        void PreviewSetFiltersAmount(IImageDocument document, uint layerID, double newAmount);

        /// <summary>
        /// Предпоказ установки Opacity сразу зная LayerID
        /// </summary>
        void PreviewSetOpacity(IImageDocument document, uint layerID, double newOpacity);

        /// <summary>
        /// Opacity preview for a single filter of the given layer, by ids.
        /// </summary>
        void PreviewSetOpacityFilter(IImageDocument document, uint layerID, uint filterID, double newOpacity);

        /// <summary>
        /// Удаление фильтра
        /// </summary>
        /// <param name="filterID"></param>
        void RemoveFilter(IImageDocument document, uint filterID, CancellationToken cancellationToken);

        /// <summary>
        ///  Удаление всех фильтров
        /// </summary>
        void RemoveAllFilter(IImageDocument document, uint layerID, CancellationToken cancellationToken);

        /// <summary>
        /// Удаление всех видимых слоев
        /// </summary>
        uint RemoveLayers(IImageDocument document, bool onlyVisible);

        /// <summary>
        /// Выбор текущего фильтра
        /// </summary>
        /// <param name="filterID"></param>
        void SelectFilter(IImageDocument document, uint filterID);

        /// <summary>
        /// Disable and Enable come as a pair for an extra filter; after a disable, call enable to
        /// bring the other filters back.
        /// </summary>
        void SetAllFilterDisableForExtraFilter(IImageDocument document, uint layerID);

        void SetAllFilterEnableForExtraFilter(IImageDocument document, uint layerID);

        /// <summary>
        /// Установка значений параметров эффектов (для пакетного показа)
        /// </summary>
        List<(IEffectDTO effect, bool isAppliedPreset)> SetEffectsParameters(IImageDocument document, IList<(IEffectDTO effect, double value)> effectValuePairs);

        /// <summary>
        /// Устанавливает статус фильтра - обернут или нет
        /// </summary>
        void SetFilterWrapped(IImageDocument document, uint layerID, uint filterID, bool isFilterWrapped);

        /// <summary>
        /// Изменить режим смешивания слоя
        /// </summary>
        void PreviewLayerBlendMode(IImageDocument document, uint layerID, MiplBlendMode blendMode);

        /// <summary>
        /// Изменить режим смешивания фильтра
        /// </summary>
        void PreviewFilterBlendMode(IImageDocument document, uint layerID, uint filterID, MiplBlendMode blendMode);

        /// <summary>
        /// Ends a blend mode preview by setting the given mode back on the layer.
        /// </summary>
        void ReturnBlendModeAfterPreview(IImageDocument document, uint layerID, MiplBlendMode blendMode);

        /// <summary>
        /// Устанавливает маску активному слою и фильтру
        /// </summary>
        void SetMask(IImageDocument document, ILayout layout, List<byte> mask, bool isUpdateMaskPreview = true);

        /// <summary>
        /// Установить опциональные данные
        /// </summary>
        void PreviewSetOptionalData(IImageDocument document, IEffectDTO effect, object newOptionalData);

        /// <summary>
        /// Установить рабочее пространство
        /// </summary>
        void SetWorkspace(IImageDocument document, IDispatcher dispatcher, uint layerID, string workspaceId, CancellationToken cancellationToken);

        /// <summary>
        /// The hot and cold pixel overlays are switched one at a time; SetOverlayPixelsType sets
        /// the overlay type itself.
        /// </summary>
        void SetShowColdPixels(IImageDocument document, bool show);

        void SetShowHotPixels(IImageDocument document, bool show);

        void SetOverlayPixelsType(IImageDocument document, OverlayPixelsTypeEnum pixelsType);

        /// <summary>
        /// Call StartDocumentLoad and StopDocumentLoad as a pair around loading a document.
        /// </summary>
        void StartDocumentLoad();

        void StopDocumentLoad();

        /// <summary>
        /// Returns the layout that holds the luminosity mask.
        /// </summary>
        Task<ILayout> SetLuminosityMaskAsync(IImageDocument document, uint layoutID);

        Task<IMiplImage> GetCloneAndStampResultAsync(IImageDocument document);

        /// <summary>
        /// Clone and stamp runs in steps: Prepare returns the working layer id, then either
        /// Complete or Cancel is called with that id.
        /// </summary>
        Task<IRenderResult[]> CompleteCloneAndStampAsync(IImageDocument document, uint cloneAndStampLayerID, IMiplImage image, string layerName, string cacheNameImageFile, CancellationToken cancellationToken);

        Task<uint> PrepareCloneAndStampAsync(IImageDocument document, uint operateOnLayerID, CancellationToken cancellationToken);

        Task<IRenderResult[]> CancelCloneAndStampAsync(IImageDocument document, uint cloneAndStampLayerID, CancellationToken cancellationToken);

        /// <summary>
        /// Reads the mask emptiness parameters of the layer.
        /// </summary>
        Task<MiplMaskEmptyParameters> GetMaskEmptyParametersAsync(IImageDocument document, uint layerId);

        /// <summary>
        /// Merge and stamp each return a single image built from the layers; the layers themselves
        /// are not named as changed.
        /// </summary>
        Task<IMiplImage> GetMergeLayersResultAsync(IImageDocument document);

        Task<IMiplImage> GetStampLayersResultAsync(IImageDocument document);

        /// <summary>
        /// With ignoreRotation true the image rotation is left out when the mode is applied.
        /// </summary>
        void SetImageMappingMode(IImageDocument document, uint layerId, ImageMappingModes imageMappingMode, bool ignoreRotation = false);

        /// <summary>
        /// isUpdatePreviewsAndMasks is true by default, so previews and masks are refreshed unless
        /// the caller turns this off.
        /// </summary>
        void SetImageOrientation(IImageDocument document, FlipRotateInfo flipRotateInfo, bool isUpdatePreviewsAndMasks = true);

        /// <summary>
        /// Transform runs in steps: Prepare first, then set the matrix and wait for the render.
        /// </summary>
        Task<TransformPreparedImages> PrepareTransformAsync(IImageDocument document, uint layerId);

        Task<IRenderResult[]> SetTransformMatrixWaitRenderAsync(IImageDocument document, SetTransformMatrixParameters parameters, CancellationToken cancellationToken);

        /// <summary>
        /// matrixForDoc selects the matrix for the document instead of the layer's own; the result
        /// is null when there is no matrix.
        /// </summary>
        Task<Matrix?> GetTransformMatrix(IImageDocument document, uint layerID, bool matrixForDoc = false);

        void ApplyFillImageModeToLayer(IImageDocument document, uint layerId);

        /// <summary>
        /// Call both of these after a flip or rotate so layer previews and mask previews stay in
        /// line with the orientation.
        /// </summary>
        void UpdateLayersPreviewAfterFlipRotate(IImageDocument document, FlipRotateInfo info);

        void UpdateMasksPreviewAfterFlipRotate(IImageDocument document, FlipRotateInfo info);

        /// <summary>
        /// Выдать температуру и оттенок пикселя по его координатам
        /// </summary>
        TemperatureTintData GetTemperatureTint(IImageDocument document, System.Drawing.Point pixelPosition);

        /// <summary>
        /// Выдать температуру и оттенок по пикселю RGBFloat
        /// </summary>
        TemperatureTintData GetTemperatureTint(IImageDocument document, PixelRGBFloat pixel);

        /// <summary>
        /// Returns the DCP effect of the group; isRaw selects the variant for raw images.
        /// </summary>
        IEffectDTO GetDcpEffect(IFiltersGroupDTO filtersGroup, bool isRaw);

        #region Methods

        /// <summary>
        /// BeginUpdate must be matched by EndUpdate, which takes the document to work on.
        /// </summary>
        void BeginUpdate();

        void EndUpdate(IImageDocument document);

        /// <summary>
        /// Backup disables the hot and cold pixel view and keeps its state; Restore brings it back,
        /// so call them as a pair.
        /// </summary>
        void BackupDisableColdHotPixels(IImageDocument document);

        void RestoreColdHotPixels(IImageDocument document);

        void SaveColdHotPixels();

        void DisableColdHotPixels(IImageDocument document);

        /// <summary>
        /// Clears the Mipl cache of the document; later renders have to rebuild it.
        /// </summary>
        void ClearMiplCache(IImageDocument document);

        /// <summary>
        /// Обновление документа после изменения состояния ImageLoad.Load/Loaded
        /// </summary>
        void UpdateImageOnLoadStateChanged(IImageDocument document);

        #endregion

        /// <summary>
        /// Full render of the current state; the task completes with the render results.
        /// </summary>
        Task<IRenderResult[]> ForceRenderCurrentStateWaitRenderAsync(IImageDocument document, CancellationToken cancellationToken);
    }
}
