using Common.Core.DataModels;
using Common.Core.DataModels.Parameters;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using MiplWrapper;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Unity;

namespace Common.Core.Managers.Layers
{
    /// <summary>
    /// Менеджер по логике слоёв 
    /// </summary>
    public class SydalinLayersManager : LayersManager
    {
        private readonly IUIController _uiController;
        private readonly IWorkspacesList _workspaceList;

        /// <summary>
        /// Инициализирует менеджер слоёв
        /// </summary>
        /// <param name="uiController">Интерфейс обновления состояния UI</param>
        [InjectionConstructor]
        public SydalinLayersManager(IUIController uiController, IBindManager bindManager, IFiltersInfo filtersInfo, IWorkspacesList workspacesList, IFiltersGroupFactory filtersGroupFactory)
            : base(uiController, bindManager, filtersInfo, workspacesList, filtersGroupFactory)
        {
            _workspaceList = workspacesList;
            _uiController = uiController;
        }

        /// <summary>
        /// Асинхронная загрузка изображения с параллельным рендерингом необходимого состояния рендера
        /// </summary>
        /// <param name="document">документ</param>
        /// <param name="cacheNameImageFile">путь к изображения/имя в кеше</param>
        /// <param name="layerName">имя первого слоя</param>
        /// <param name="middleImage">Изображение средней диагонали. null - если не нужно изменять среднюю диагональ</param>
        public override async Task<ILayer> LoadImageWaitRenderAsync(IImageDocument document, string cacheNameImageFile, string layerName,
            MiplImageData middleImage, bool isNewDocument, CancellationToken cancellationToken)
        {
            // BeginUpdate opens a batch that EndUpdateWaitRenderAsync closes; if LoadImage throws
            // or the document is cancelled first, the catch closes it.
            BeginUpdate();
            ILayer layer;
            try
            {
                layer = LoadImage(document, cacheNameImageFile, layerName, middleImage, cancellationToken);
                // Only the document's token is checked here; the cancellationToken argument is
                // passed on to the render wait but never checked directly.
                document.CancellationToken.ThrowIfCancellationRequested();
            }
            catch
            {
                EndUpdate(document);
                throw;
            }
            await EndUpdateWaitRenderAsync(document, cancellationToken);
            document.CancellationToken.ThrowIfCancellationRequested();
            return layer;
        }

        /// <summary>
        /// Загрузка изображения
        /// </summary>
        /// <param name="document">документ</param>
        /// <param name="cacheNameImageFile">путь к изображения или имя в кеше</param>
        /// <param name="layerName">имя слоя</param>
        /// <param name="middleImage">Изображение средней диагонали. null - если не нужно изменять среднюю диагональ</param>
        public ILayer LoadImage(IImageDocument document, string cacheNameImageFile, string layerName, MiplImageData middleImage, CancellationToken cancellationToken)
        {
            // The base layer must exist before the middle image replaces the original and before
            // filters or a workspace are attached to its ID.
            ILayer layer = AddInitialImageLayer(document, cacheNameImageFile, layerName);
            document.CancellationToken.ThrowIfCancellationRequested();
            // A null middleImage keeps the original that came with the layer load; only a non-null
            // one calls ChangeOriginal.
            if (middleImage != null)
            {
                document.CancellationToken.ThrowIfCancellationRequested();
                ChangeOriginal(document, middleImage);
            }
            // The base setter is called here, not SetCurrentLayer, so the UI notifications of the
            // override are not raised during the initial load.
            SetCurrentLayerBase(document, layer.ID);
            document.CancellationToken.ThrowIfCancellationRequested();
            AddInitialFilters(document, layer, cancellationToken);
            document.CancellationToken.ThrowIfCancellationRequested();
            // Only the initial image layer gets the default workspace from the list; added layers
            // get the workspace named "empty".
            SetWorkspace(document, layer, cancellationToken);
            return layer;
        }

        /// <summary>
        /// Добавляет слой-эффект после текущего слоя
        /// </summary>
        /// <param name="document">документ</param>
        public override ILayer AddAdjustmentLayerAfterCurrent(IImageDocument document, CancellationToken cancellationToken)
        {
            // Requires document.CurrentLayer to be set; a null current layer throws here before
            // anything is added.
            return AddAdjustmentLayerAfterLayer(document, document.CurrentLayer.ID, cancellationToken);
        }

        /// <summary>
        /// Добавляет слой-эффект после указанного слоя
        /// </summary>
        /// <param name="document">документ</param>
        /// <param name="afterLayerID">id слоя, после которого добавляем слой</param>
        public override ILayer AddAdjustmentLayerAfterLayer(IImageDocument document, uint afterLayerID, CancellationToken cancellationToken, uint? id = null)
        {
            // A non-null id reuses that ID for the new layer; null lets the base assign one.
            ILayer layer = AddAdjustmentLayerAfterLayerBase(document, afterLayerID, id);
            // The UI is told about the new layer before it becomes current, so listeners see the
            // layer before the selection change.
            _uiController.RaiseLayerAdded(layer, afterLayerID);
            SetCurrentLayer(document, layer.ID);
            SetWorkspaceBase(document, layer.ID, "empty", cancellationToken);
            _uiController.RaiseFiltersGroupChanged(layer.ID, layer.FiltersGroup);
            return layer;
        }

        public override ILayer AddImageLayerAfterCurrent(IImageDocument document, IMiplImage image, string layerName, string fileName, CancellationToken cancellationToken)
        {
            // The new image layer goes directly after the current layer, whose ID is captured when
            // the parameters are built.
            return AddImageLayerAfterLayer(document, new AddImageLayerParameters(image, layerName, fileName, document.CurrentLayer.ID), cancellationToken);
        }
        /// <summary>
        /// Добавляет слой-изображение после указанного слоя
        /// </summary>
        /// <param name="document">документ</param>
        /// <param name="parameters"></param>
        /// <param name="cancellationToken"></param>
        public override ILayer AddImageLayerAfterLayer(IImageDocument document, AddImageLayerParameters parameters, CancellationToken cancellationToken)
        {
            // A missing image adds nothing and returns null, with no UI events, so callers must
            // handle null.
            if (parameters.MiplImage == null)
                return null;

            ILayer layer = AddImageLayerWithInitialFilterBase(document, parameters, cancellationToken);
            _uiController.RaiseLayerAdded(layer, parameters.LayerAfterId);
            SetCurrentLayer(document, layer.ID);
            SetWorkspaceBase(document, layer.ID, "empty", cancellationToken);
            _uiController.RaiseFiltersGroupChanged(layer.ID, layer.FiltersGroup);

            return layer;
        }

        /// <summary>
        /// Обновляет группу фильтров 
        /// </summary>
        /// <param name="document">документ</param>
        /// <param name="layerID">идентификатор слоя</param>
        /// <param name="presetData">настройки</param>
        public override void UpdateFilterGroup(IImageDocument document, uint layerID, IFiltersGroupDTO presetData, CancellationToken cancellationToken)
        {
            // A null preset returns at once without opening an update batch.
            if (presetData == null) return;

            BeginUpdate();
            // The UI event is raised only when the base returns a group; a null result means
            // nothing changed for listeners.
            IFiltersGroupDTO result = ForceSetPresetBase(document, layerID, presetData, cancellationToken, true);
            EndUpdate(document);
            if (result != null)
                _uiController.RaiseFiltersGroupChanged(layerID, result);
        }

        /// <summary>
        /// Сбрасывает все интенсивности эффектов, назначает дефолтный фильтр
        /// </summary>
        /// <param name="document">документ</param>
        /// <param name="layerID">идентификатор слоя</param>
        public override void ResetAllFilters(IImageDocument document, uint layerID, CancellationToken cancellationToken)
        {
            // The layer is fetched before the reset so the same object is used for the brush and
            // UI updates after EndUpdate.
            ILayer layer = GetLayer(document, layerID);
            BeginUpdate();
            ResetAllFiltersBase(document, layerID, cancellationToken);
            EndUpdate(document);

            // These refreshes run after EndUpdate, so they see the filters after the batch is
            // applied.
            SetIsPresetChangedAfterChangedFilters(layer);
            // Dodge/burn and sun-rays filters hold brush state that must be refreshed separately
            // after a reset.
            GetFiltersListDodgeBurnBase(layer).ForEach(UpdateBrushState);
            GetFiltersListSunLightRaysBase(layer).ForEach(UpdateBrushState);
            _uiController.RaiseFiltersGroupChanged(layerID, layer.FiltersGroup);
        }

        /// <summary>
        /// Вызывается для коррекции масок при смене области загрузки картинки
        /// </summary>
        /// <param name="document">документ</param>
        public override void UpdateImageOnLoadStateChanged(IImageDocument document)
        {
            CancellationToken token = document.CancellationToken;
            // A document already cancelled schedules no work at all.
            if (token.IsCancellationRequested) return;
            // The task is fire-and-forget: callers cannot await it, and errors other than
            // cancellation end up in the unobserved task.
            Task.Factory.StartNew(() =>
            {
                var isBatchOpen = false;
                try
                {
                    document.CancellationToken.ThrowIfCancellationRequested();

                    ImageLoadState imageLoadState = (ImageLoadState)document.Original.GetLoadState();
                    // A cancellation between here and the render wait closes the batch in the
                    // catch below.
                    BeginUpdate();
                    isBatchOpen = true;
                    document.CancellationToken.ThrowIfCancellationRequested();

                    // Filters are reset only when the stored load state is not a valid initial
                    // state; otherwise the render is still waited on and the new state stored.
                    if (!document.ImageStorage.ImageState.GetImageLoadState().IsValidInitialState)
                    {
                        // Only the first base layer is used; with none, the filters are left as
                        // they are.
                        ILayer layer = document.Layers.FirstOrDefault(l => l.IsBaseLayer); 
                        if (layer != null)
                        {
                            document.CancellationToken.ThrowIfCancellationRequested();
                            imageLoadState.ImageInfo = document.ImageStorage.GetImageInfo(layer, token);
                            document.CancellationToken.ThrowIfCancellationRequested();
                            // Each returned filter DTO is sent to the UI one by one under the base
                            // layer's ID.
                            var filtersDTO = ResetFiltersOnImageLoadStateChanged(document, imageLoadState.ImageInfo, token);
                            for (int i = 0; i < filtersDTO.Count; i++)
                            {
                                _uiController.RaiseFilterUpdated(layer.ID, filtersDTO[i]);
                            }
                        }
                    }

                    document.CancellationToken.ThrowIfCancellationRequested();
                    document.CancellationToken.ThrowIfCancellationRequested();
                    // Blocks this pool thread until the render is done; a cancellation inside it
                    // comes out unwrapped, so the catch below handles it.
                    isBatchOpen = false;
                    var updateResult = EndUpdateWaitRenderAsync(document, token).GetAwaiter().GetResult();

                    document.CancellationToken.ThrowIfCancellationRequested();
                    // The new load state is stored only after the render finishes, so a cancelled
                    // pass leaves the previous state in place.
                    document.ImageStorage.ImageState.SetImageLoadState(imageLoadState);
                }
                catch (OperationCanceledException)
                {
                    if (isBatchOpen)
                    {
                        EndUpdate(document);
                    }
                }
            }, token);
        }

        /// <summary>
        /// Overridable so a subclass can choose another workspace for the initial image layer.
        /// </summary>
        protected virtual void SetWorkspace(IImageDocument document, ILayer layer, CancellationToken cancellationToken)
        {
            SetWorkspaceBase(document, layer.ID, _workspaceList.GetDefaultWorkspaceId(), cancellationToken);
        }
    }
}
