/*
 * Declares the document-level layer operations: adding, copying, moving and removing layers, and
 * choosing the current layer and layout. It also covers opacity, filter amount, blend mode, hot
 * and cold pixel display, clone-and-stamp, merge and stamp, mapping mode and transforms. Every
 * method except GetFilterDodgeBurn, CancelTransformAsync and SaveColdHotPixels takes the target
 * IImageDocument first, so the document is passed per call. Committing methods such as
 * SetLayerOpacity and SetBlendMode take a CancellationToken; the Preview methods do not. The add
 * and copy methods accept writeHistory, which defaults to true.
 */
using System.Drawing.Printing;
using System.Threading;
using System.Threading.Tasks;
using Common.Core;
using Common.Core.DataModels;
using Common.Core.DataModels.Parameters;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Models.FlipRotate;
using MiplWrapper;

namespace Common.Core.Interfaces
{
    public interface ILayersService
    {
        /// <summary>
        /// Returns void, while ILayersManager's method of the same name returns the new ILayer.
        /// </summary>
        void AddAdjustmentLayerAfterCurrent(IImageDocument document, CancellationToken cancellationToken);

        /// <summary>
        /// writeHistory defaults to true, so a caller wanting the other behaviour must pass false
        /// explicitly.
        /// </summary>
        ILayer AddImageLayerAfterCurrent(IImageDocument document, IMiplImage image, string layerName, string fileName, CancellationToken cancellationToken, bool writeHistory = true);

        void AddCopyImageLayerAfter(IImageDocument document, ILayer layerToCopy, IMiplImage image, CancellationToken cancellationToken, bool writeHistory = true);

        void AddCopyAdjustmentLayerAfter(IImageDocument document, ILayer layerToCopy, CancellationToken cancellationToken, bool writeHistory = true);

        /// <summary>
        /// Takes a CancellationToken, unlike the ILayersManager method of the same name.
        /// </summary>
        void ChangeLayerEnabled(IImageDocument document, uint layerID, CancellationToken cancellationToken);

        IFilterDTO GetFilterDodgeBurn(IFilterDTO filterDodgeBurn);

        void PrepareFilterDodgeBurn(IImageDocument document, uint layerID, uint filterDodgeBurnID);

        void MoveLayer(IImageDocument document, uint layerID, uint moveOverLayerID, CancellationToken cancellationToken);

        void RemoveLayer(IImageDocument document, uint layerID, CancellationToken cancellationToken);

        void SetCurrentLayer(IImageDocument document, uint layerID, CancellationToken cancellationToken);

        void SetCurrentLayout(IImageDocument document, uint layoutID);

        void SetCurrentLayerOpacity(IImageDocument document, double opacity, CancellationToken cancellationToken);

        /// <summary>
        /// Acts on the current layer, while SetFiltersAmount below names the layer by id.
        /// </summary>
        void SetCurrentFiltersAmount(IImageDocument document, double opacity, CancellationToken cancellationToken);

        void SetFiltersAmount(IImageDocument document, uint layerID, double amount, CancellationToken cancellationToken);

        /// <summary>
        /// Установить параметр Opacity для конкретного ILayer
        /// </summary>
        /// <param name="layerID"></param>
        /// <param name="opacity"></param>
        void SetLayerOpacity(IImageDocument document, uint layerID, double opacity, CancellationToken cancellationToken);

        /// <summary>
        /// Обновить текст описания слоя в батч-рендере
        /// </summary>
        /// <param name="opacity"></param>
        void PreviewUpdateOpacity(IImageDocument document, uint layerID, double opacity);

        void PreviewUpdateFiltersAmount(IImageDocument document, uint layerID, double opacity);

        /// <summary>
        /// Установить режим смешивания
        /// </summary>
        void SetBlendMode(IImageDocument document, uint layerID, MiplBlendMode blendMode, CancellationToken cancellationToken);

        /// <summary>
        /// Предпоказ режима смешивания слоя
        /// </summary>
        void PreviewLayerBlendMode(IImageDocument document, uint layerID, MiplBlendMode blendMode);

        /// <summary>
        /// Filter-level counterpart of PreviewLayerBlendMode; it addresses the filter by both
        /// layerID and filterID.
        /// </summary>
        void PreviewFilterBlendMode(IImageDocument document, uint layerID, uint filterID, MiplBlendMode blendMode);

        /// <summary>
        /// Takes the blend mode to return to, so the caller must keep the mode in effect before
        /// PreviewLayerBlendMode or PreviewFilterBlendMode was called.
        /// </summary>
        void ReturnBlendModeAfterPreview(IImageDocument document, uint layerID, MiplBlendMode blendMode);

        ILayer GetCurrentLayer(IImageDocument document);

        /// <summary>
        /// ILayer extends ILayout, so a current layout may be an ILayer; this method returns the
        /// wider type.
        /// </summary>
        ILayout GetCurrentLayout(IImageDocument document);

        IFilterDTO GetLensCorrectionFilter(IImageDocument document, uint layerID, CancellationToken cancellationToken);

        IFilterDTO GetOrCreateLensCorrectionFilter(IImageDocument document, uint layerID, CancellationToken cancellationToken);

        bool IsCanContainLensCorrectionFilter(IImageDocument document, uint layerID);

        void SetAllFilterDisableForExtraFilter(IImageDocument document, uint layerID);

        void SetAllFilterEnableForExtraFilter(IImageDocument document, uint layerID);

        void SetShowHotPixels(IImageDocument document, bool show);

        void SetShowColdPixels(IImageDocument document, bool show);

        /// <summary>
        /// Команда на визуализацию маски светимости
        /// </summary>
        Task SetLuminosityMaskAsync(IImageDocument document, uint layerID, CancellationToken cancellationToken);

        /// <summary>
        /// Применить результат клона и штампа. Добавляет новый слой, устанавливает его текущим и делает видимым. Запускает визуализацию
        /// </summary>
        Task CompleteCloneAndStampAsync(IImageDocument document, uint eraseLayerID, string layerName, CancellationToken cancellationToken);

        /// <summary>
        /// Returns a uint layer id. CompleteCloneAndStampAsync and CancelCloneAndStampAsync each
        /// take such an id, so a prepare call supplies the id those later calls need.
        /// </summary>
        Task<uint> PrepareCloneAndStampAsync(IImageDocument document, uint operateOnLayerID, CancellationToken cancellationToken);

        /// <summary>
        /// Отменить клон и штамп. Удаляет слои с клоном и штампом, восстанавливает прерднюю видимость слоя и маски
        /// </summary>
        Task CancelCloneAndStampAsync(IImageDocument document, uint cloneAndStampLayerID, CancellationToken cancellationToken);

        Task MergeLayersAsync(IImageDocument document, bool onlyVisible, CancellationToken cancellationToken);

        /// <summary>
        /// Returns a Task, although its name lacks the Async suffix the other asynchronous members
        /// carry.
        /// </summary>
        Task StampLayers(IImageDocument document, CancellationToken cancellationToken);

        void SetImageMappingMode(IImageDocument document, uint layerId, ImageMappingModes imageMappingMode, CancellationToken cancellationToken);

        Task<TransformPreparedImages> PrepareTransformAsync(IImageDocument document, uint layerId);

        Task SetTransformMatrixAsync(IImageDocument document, uint layerId, System.Windows.Media.Matrix matrix, CancellationToken cancellationToken);

        /// <summary>
        /// Takes no document or layer id, unlike PrepareTransformAsync and SetTransformMatrixAsync.
        /// </summary>
        Task CancelTransformAsync();

        void SetLayerName(IImageDocument document, uint layerId, string name, CancellationToken cancellationToken);

        /// <summary>
        /// Returns a bool callers can check before the Add methods, none of which return a failure
        /// flag.
        /// </summary>
        bool CanAddNewLayer(IImageDocument document);

        /// <summary>
        /// Backup, Restore, Save and Disable of cold and hot pixel display come as a group; only
        /// SaveColdHotPixels takes no document.
        /// </summary>
        void BackupDisableColdHotPixels(IImageDocument document);

        void RestoreColdHotPixels(IImageDocument document);

        void SaveColdHotPixels();

        void DisableColdHotPixels(IImageDocument document);
    }
}
