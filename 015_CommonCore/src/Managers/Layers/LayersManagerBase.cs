/*
 * Keeps the layer, filter and effect model of an image document in step with its processing
 * pipeline. Most methods first change the in-memory Layer, FilterDTO or EffectDTO objects and mark
 * them with ChangeState, then turn the change into ProcessingOperation objects for
 * document.ProcessingManager. Enqueue and EnqueueWithoutRender either send an operation to the
 * main queues at once or, between BeginUpdate and EndUpdate, collect it in a batch queue that is
 * later sent as one batch with one render. Preview methods send only to the low-resolution or zoom
 * queue, and some of them leave the model unchanged. Creating a filter recurses through its
 * sub-filters and effects, taking ids from the document's number generator and queuing add
 * operations parent-first. The batch counter, the batch queues, the render-settings helper and the
 * disposed flag are the only shared state.
 */
using Common.Core.DataModels;
using Common.Core.DataModels.Parameters;
using Common.Core.DTO;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Models;
using Common.Core.Models.Mask;
using Common.Core.Operations;
using Common.Core.Operations.CloneAndStamp;
using Common.Core.Operations.Layers;
using Common.Core.Processing;
using Common.Core.Processing.RenderSettings;
using Common.Core.Storages;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common;
using Common.Infrastructure.Common.Collections;
using Common.Infrastructure.Common.Collections.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Loggers;
using Common.MVVM.Extensions;
using Common.Native.Models;
using MiplWrapper;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using Unity;

namespace Common.Core.Managers.Layers
{
    /// <summary>Share layers logic.</summary>
    public class LayersManagerBase
    {
        /// <summary>
        /// Nesting depth of BeginUpdate/EndUpdate pairs. While it is above zero, Enqueue and
        /// EnqueueWithoutRender put operations into _batchUpdateQueue instead of sending them. For
        /// example, two BeginUpdate calls bring it to 2, and only the second EndUpdate, which
        /// brings it back to 0, sends the batch.
        /// </summary>
        private int _countBatchUpdateMode;
        /// <summary>
        /// Main-queue operations collected while batching. BeginUpdate creates it fresh at depth 0,
        /// EndUpdate sends it when it is non-empty, and EndUpdateWaitRenderAsync swaps it for an
        /// empty queue after taking it.
        /// </summary>
        private ConcurrentQueue<ProcessingOperation> _batchUpdateQueue;
        /// <summary>
        /// Low-resolution batch. BeginUpdate creates it at depth 0, and when depth returns to 0
        /// both EndUpdate and EndUpdateRenderOriginal send it before the main batch if it is not
        /// empty.
        /// </summary>
        private ConcurrentQueue<ProcessingOperation> _batchUpdateLowQueue;
        /// <summary>
        /// Builds the render settings for the low, fit-to-screen and zoom renders and decides
        /// whether zoom processing may run. Init creates it once, and every render path below
        /// depends on it.
        /// </summary>
        private LayersSettingsHelper _layersSettingsHelper;
        /// <summary>
        /// Set by Dispose. CheckEffectDefault reads it so that, once disposed, it no longer asks
        /// the image source for raw default values.
        /// </summary>
        private bool _disposed; // To detect redundant calls

        private IFiltersGroupFactory _filtersGroupFactory;
        private IFiltersInfo _filtersInfo;
        private IWorkspacesList _workspacesList;

        /// <summary>
        /// Stores the three collaborators and then calls Init, which zeroes the batch counter and
        /// creates the settings helper. Both must exist before any enqueue or render method runs.
        /// </summary>
        public LayersManagerBase(IFiltersInfo filterInfo, IWorkspacesList workspacesList, IFiltersGroupFactory filtersGroupFactory)
        {
            _filtersGroupFactory = filtersGroupFactory;
            _filtersInfo = filterInfo;
            _workspacesList = workspacesList;
            Init();
        }

        /// <summary>
        /// Opens a batch or nests inside an open one. Only the outermost call allocates new queues,
        /// so nested calls add to the same batch. Each call must be balanced by EndUpdate or
        /// EndUpdateRenderOriginal; otherwise the counter stays above zero and queued operations
        /// are never sent.
        /// </summary>
        public void BeginUpdate()
        {
            if (_countBatchUpdateMode == 0)
            {
                _batchUpdateQueue = new ConcurrentQueue<ProcessingOperation>();
                _batchUpdateLowQueue = new ConcurrentQueue<ProcessingOperation>();
            }

            _countBatchUpdateMode++;
        }

        /// <summary>
        /// Closes one nesting level. Only when the depth reaches zero are the queues sent: the low
        /// batch first, then the main batch through BatchLayerOperationRequested, which adds one
        /// fit-to-screen render and, if allowed, one zoom render. An empty queue is skipped, so a
        /// batch with nothing in it causes no render.
        /// </summary>
        public void EndUpdate(IImageDocument document) 
        {
            _countBatchUpdateMode--;
            if (_countBatchUpdateMode == 0)
            {
                if (_batchUpdateLowQueue.Any())
                {
                    RaiseLayerLowBatchOperationRequested(document, _batchUpdateLowQueue);
                }

                if (_batchUpdateQueue.Any())
                {
                    RaiseLayerBatchOperationRequested(document, _batchUpdateQueue);
                }
            }
        }

        /// <summary>
        /// Sends the current main batch at once, however deep the nesting, and returns a task that
        /// completes when the fit-to-screen render and, if allowed, the zoom render finish. When no
        /// batch was ever opened, an empty queue is sent, which still triggers both renders.
        /// </summary>
        internal Task<IRenderResult[]> EndUpdateWaitRenderAsync(IImageDocument document, CancellationToken cancellationToken)
        {
            // The counter is set to zero rather than decremented, which ends every nesting level
            // at once, so later Enqueue calls go straight to the processing manager.
            _countBatchUpdateMode = 0;
            // The sent batch is taken out, so a later call without a new batch does not send it
            // again.
            var operations = _batchUpdateQueue ?? new ConcurrentQueue<ProcessingOperation>();
            _batchUpdateQueue = new ConcurrentQueue<ProcessingOperation>();
            return RaiseLayerBatchOperationRequestedWaitRender(document, operations, cancellationToken);
        }

        /// <summary>
        ///     Use when needed to preview the selected preset without rewriting the history. use the internal command
        ///     pattern
        /// </summary>
        /// <param name="document"></param>
        public void EndUpdateRenderOriginal(IImageDocument document)
        {
            // Works like EndUpdate, but the main batch is handed to EnqueueOperationsAllMain
            // directly and rendered with ProcessingRenderEnum.NoSpecialFlag. EndUpdate's path
            // renders with RenderOriginal instead.
            _countBatchUpdateMode--;

            if (_countBatchUpdateMode == 0)
            {
                if (_batchUpdateLowQueue.Any())
                {
                    RaiseLayerLowBatchOperationRequested(document, _batchUpdateLowQueue);
                }

                if (_batchUpdateQueue.Any())
                {
                    // The main batch is queued as is. Its render request is added only when the
                    // batch is not empty, the same as in EndUpdate.
                    document.ProcessingManager.EnqueueOperationsAllMain(_batchUpdateQueue);

                    AddRenderFitToScreenZoom(document, ProcessingRenderEnum.NoSpecialFlag);
                }
            }
        }

        /// <summary>
        /// Queues a pause operation on the zoom processor. When it runs, the zoom processor's MIPL
        /// processor is copied into the fit-to-screen, main and low processors in that order,
        /// followed by a fit-to-screen render. The returned value is typed as a plain Task; the
        /// operation's own result is the render task from CopyProcessorAndRenderAsync.
        /// </summary>
        public Task CopyProcessorFromZoomBaseAsync(IImageDocument document)
        {
            PauseOperation<Task<IRenderResult>> operation = new PauseOperation<Task<IRenderResult>>((p) =>
            {
                return CopyProcessorAndRenderAsync(document, p);
            });

            return document.ProcessingManager.EnqueueOperationZoomAsync(operation);
        }

        /// <summary>Returns the layer by its id</summary>
        /// <param name="layerID"></param>
        /// <returns></returns>
        public ILayer GetLayer(IImageDocument document, uint layerID)
        {
            // Searches only top-level layers, not filters. Returns null when the document has no
            // layer list or no layer has that id.
            return document.Layers?.Find(x => x.ID == layerID);
        }

        public Size GetPreferredCanvasSize(IImageDocument document)
        {
            // The preferred canvas is always the size of the original image, whatever the layer
            // transforms are.
            return document.Original.GetSize();
        }

        /// <summary>
        /// Casts to the concrete Layer, so any other ILayer implementation throws
        /// InvalidCastException here.
        /// </summary>
        internal void SetLayerOriginalTextureModyfiedBase(ILayer layer)
        {
            ((Layer)layer).SetLayerOriginalTextureModyfied();
        }

        protected internal IFilterDTO GetFilter(IImageDocument document, uint layerID, uint filterID)
        {
            // Looks in the given layer's filters at any nesting depth; null when the layer or the
            // filter is missing.
            return GetFilterByID(document, layerID, filterID);
        }

        /// <summary>
        /// Walks the layers from index 0 upward and returns the first filter with this id at any
        /// nesting depth, or null when none matches. If the same filter id appeared on two layers,
        /// the lower layer's match would win.
        /// </summary>
        internal IFilterDTO GetFilter(IImageDocument document, uint filterID)
        {
            IFilterDTO foundFilter = null;

            for (int i = 0; i < document.Layers.Count; i++)
            {
                IFilterDTO filter = GetFilterByID(document, document.Layers[i].ID, filterID);
                if (filter != null)
                {
                    return filter;
                }
            }

            return foundFilter;
        }

        /// <summary>
        /// Resolves an id that may name either a layer or a filter. For each layer in order, the
        /// layer itself is checked before its filters, so the search stops at the first layer or
        /// filter that matches. Returns null when nothing matches.
        /// </summary>
        protected internal ILayout GetLayout(IImageDocument document, uint layoutId)
        {
            ILayout layout = null;

            for (int i = 0; i < document.Layers.Count; i++)
            {
                if (document.Layers[i].ID == layoutId)
                {
                    layout = document.Layers[i];
                    break;
                }

                IFilterDTO filter = GetFilterByID(document, document.Layers[i].ID, layoutId);
                if (filter != null && layout == null)
                {
                    layout = filter;
                    break;
                }
            }

            return layout;
        }

        /// <summary>Set the current layer with the specified id.</summary>
        /// <param name="document">The document.</param>
        /// <param name="layerID">The layer id.</param>
        protected internal void SetCurrentLayerBase(IImageDocument document, uint layerID)
        {
            // An unknown id falls back to the bottom layer. With an empty layer list nothing
            // changes. Selecting a layer also makes it the current layout and clears the current
            // filter.
            var layer = document.Layers.Find(x => x.ID == layerID);

            if (layer == null)
            {
                // Set first layer as current.
                layer = document.Layers.FirstOrDefault();
            }

            if (layer == null)
            {
                return;
            }

            document.CurrentLayer = layer;
            document.CurrentLayout = layer;
            document.CurrentFilter = null;
        }

        internal void SetCurrentLayoutBase(IImageDocument document, uint layoutID)
        {
            // Only layers are looked up here; a filter id returns without any change.
            var layout = document.Layers.Find(x => x.ID == layoutID);

            if (layout == null)
            {
                return;
            }

            // Selecting a different layer goes through SetCurrentLayerBase. Re-selecting the
            // current layer only clears the filter selection, so the layer itself becomes the
            // layout target again.
            if (document.CurrentLayer != layout)
            {
                SetCurrentLayerBase(document, layout.ID);
            }
            else
            {
                document.CurrentFilter = null;
                document.CurrentLayout = layout;
            }
        }

        /// <summary>
        /// Recomputes each layer's hierarchy state relative to currentLayer's index and returns the
        /// layers whose state changed. An Enable layer above the current one becomes
        /// DisableInHierarchy, a DisableInHierarchy layer at or below it becomes Enable, and
        /// DisableByUser stays as it is. Example: with current at index 1, an Enable layer at index
        /// 2 is switched and returned. A null currentLayer returns an empty list and changes
        /// nothing.
        /// </summary>
        protected internal List<ILayer> ChangeLayersEnabled(IImageDocument document, ILayer currentLayer)
        {
            List<ILayer> layers = new List<ILayer>();

            if (currentLayer == null)
            {
                return layers;
            }

            // If currentLayer is not in the list, IndexOf gives -1, so every Enable layer counts
            // as above it and is switched to DisableInHierarchy.
            int indexCurrentLayer = document.Layers.IndexOf((Layer)currentLayer);

            document.Layers.ForEach(x =>
            {
                if (CheckLayerEnabled(document, (Layer)x, indexCurrentLayer))
                {
                    layers.Add(x);
                }
            });
            return layers;
        }

        /// <summary>
        ///     Adds a new Image layer with <paramref name="cacheNameImageFile" /> specified id and <paramref name="layerName" />
        ///     specified name.
        /// </summary>
        /// <param name="document"></param>
        /// <param name="cacheNameImageFile">File name in the cache.</param>
        /// <param name="layerName">Layer name.</param>
        /// <returns>Created new layer with specified id and name.</returns>
        protected internal ILayer AddInitialImageLayer(IImageDocument document, string cacheNameImageFile, string layerName, bool isHideLayer = false)
        {
            // The new layer is appended at the top of the stack, the highest index. Its add
            // operation goes through Enqueue, so outside a batch it is rendered at once.
            uint layerId = document.NumberGeneratorService.GetNextID();
            Layer newLayer = new Layer(layerId, layerName, cacheNameImageFile, _filtersGroupFactory, document.Original, isHideLayer, true);
            document.Layers.Add(newLayer);

            var operation = new AddImageLayerOperation(document.Original, layerId);
            Enqueue(document, operation);

            return newLayer;
        }

        public void SetImageMappingModeBase(IImageDocument document, uint layerId, ImageMappingModes imageMappingMode, bool ignoreRotation)
        {
            // The model is updated only when the layer exists, but the operation below is queued
            // in every case, so the processor receives the mapping mode even for an unknown id.
            var layer = document.Layers.Find(x => x.ID == layerId) as Layer;
            if (layer != null)
            {
                layer.ImageMappingMode = imageMappingMode;
                layer.ChangeState();
            }

            var operation = new SetImageMappingModeOperation(layerId, imageMappingMode, ignoreRotation);
            Enqueue(document, operation);
        }

        /// <summary>Add new Adjustment layer.</summary>
        /// <returns></returns>
        internal ILayer AddInitialAdjustmentLayer(IImageDocument document)
        {
            // The new adjustment layer is named with the next free layer-name number and appended
            // at the top. It takes its image source from the original image. After its add
            // operation is queued without a render, it becomes the current layer.
            var newLayerId = document.NumberGeneratorService.GetNextID();

            string imageName = document.ImageStorage.ImageInfo.FileInfo.Name;
            var generatorLayerNumber = document.NumberGeneratorService.GetNextLayerNameNumber(document.Layers);

            Layer layer = new Layer(newLayerId, generatorLayerNumber, _filtersGroupFactory);
            layer.SetImageSourceForInitialLayer(document.Original, imageName);

            document.Layers.Add(layer);

            // No preceding layer id is passed here, unlike AddAdjustmentLayerAfterLayerBase, which
            // passes the id of the layer it was inserted after.
            EnqueueWithoutRender(document, new AddAdjustmentLayerOperation(newLayerId, null));

            SetCurrentLayerBase(document, newLayerId);
            return layer;
        }

        protected internal IFilterDTO AddInitialFilters(IImageDocument document, ILayer layer, CancellationToken cancellationToken)
        {
            // Returns null without adding anything when filter info for DEVELOP is unavailable.
            AdjustmentLayerInfo filterInfo = _filtersInfo.GetAdjustmentLayerInfo(FilterType.DEVELOP);
            if (filterInfo == null)
            {
                return null;
            }

            // The two true flags make AddFilter insert the DEVELOP filter at index 0 and create it
            // hidden.
            return AddFilter(document, layer, filterInfo, null, cancellationToken, true, true);
        }

        /// <summary>
        ///     Add new Adjustment layer after layer with specified id.
        /// </summary>
        /// <param name="afterLayerID">Is the identifier after layer which need to add Adjustment layer.</param>
        /// <returns></returns>
        protected internal ILayer AddAdjustmentLayerAfterLayerBase(IImageDocument document, uint afterLayerID, uint? id)
        {
            // An explicit id is reused when one is given; otherwise a new one is drawn. A
            // layer-name number is taken in both cases.
            var newLayerId = id != null ? id.Value : document.NumberGeneratorService.GetNextID();
            var generatorLayerNumber = document.NumberGeneratorService.GetNextLayerNameNumber(document.Layers);

            Layer layer = new Layer(newLayerId, generatorLayerNumber, _filtersGroupFactory);

            // Example: if the target layer is at index 2, the new layer goes to index 3, directly
            // above it. If afterLayerID is unknown, Find returns null, IndexOf gives -1, and the
            // layer is inserted at index 0, the bottom of the stack.
            var indexAfterLayer = document.Layers.IndexOf(document.Layers.Find(x => x.ID == afterLayerID));
            document.Layers.Insert(indexAfterLayer + 1, layer);

            EnqueueWithoutRender(document, new AddAdjustmentLayerOperation(newLayerId, afterLayerID));

            return layer;
        }

        internal ILayer AddImageLayerWithInitialFilterBase(IImageDocument document, AddImageLayerParameters parameters, CancellationToken cancellationToken)
        {
            return AddImageLayerAfterLayerBase(document, parameters, cancellationToken, true);
        }

        /// <summary>
        ///     Add new Image layer after layer with specified id.
        /// </summary>
        /// <param name="parameters">Add layer parameters</param>
        /// <returns></returns>
        protected internal ILayer AddImageLayerAfterLayerBase(IImageDocument document, AddImageLayerParameters parameters, CancellationToken cancellationToken, bool addInitialFilters = false)
        {
            // The batch groups the add operation and any initial-filter operations so they are
            // sent together with one render. A missing HistoryId means the call is not a history
            // replay, and only then are initial filters added.
            BeginUpdate();
            var isRedo = !parameters.HistoryId.HasValue;
            var newLayerId = document.NumberGeneratorService.GetNextID();
            Layer layer = new Layer(newLayerId, parameters, _filtersGroupFactory);

            // As in AddAdjustmentLayerAfterLayerBase, an unknown LayerAfterId gives index -1 and
            // puts the layer at the bottom.
            var indexAfterLayer = document.Layers.IndexOf(document.Layers.Find(x => x.ID == parameters.LayerAfterId));
            document.Layers.Insert(indexAfterLayer + 1, layer);

            EnqueueWithoutRender(document, new AddImageLayerAfterLayerOperation(newLayerId, parameters));

            if (addInitialFilters && isRedo)
            {
                AddInitialFilters(document, layer, cancellationToken);
            }

            // This flushes only if it closes the outermost batch. Inside a caller's BeginUpdate,
            // the operations stay queued until the caller's EndUpdate.
            EndUpdate(document);

            // Runs after the batch is closed, so the original-texture flag is set once the add and
            // filter operations have been queued or sent.
            SetLayerOriginalTextureModyfiedBase(layer);

            return layer;
        }

        internal ILayer AddCopyAdjustmentLayerWithInitialFilterBase(IImageDocument document, ILayer layerToCopy, CancellationToken cancellationToken)
        {
            // The copy gets a new id, is placed directly above the source layer, and is announced
            // with an adjustment-layer add operation that names the source id. No render is
            // requested unless this runs inside a batch.
            var newLayerId = document.NumberGeneratorService.GetNextID();
            Layer layer = (Layer)layerToCopy.Copy(newLayerId);

            var indexAfterLayer = document.Layers.IndexOf(document.Layers.Find(x => x.ID == layerToCopy.ID));
            document.Layers.Insert(indexAfterLayer + 1, layer);

            EnqueueWithoutRender(document, new AddAdjustmentLayerOperation(layer.ID, layerToCopy.ID));
            return layer;
        }

        internal ILayer AddCopyImageLayerWithInitialFilterBase(IImageDocument document, ILayer layerToCopy, IMiplImage image, CancellationToken cancellationToken)
        {
            // The copy receives its own cache path from AddImageFileToCache, which is passed to
            // Copy together with the supplied image.
            var pathCacheWithGuid = document.CacheManager.AddImageFileToCache(layerToCopy.CacheNameImageFile, true);
            var newLayerId = document.NumberGeneratorService.GetNextID();
            Layer layer = (Layer)layerToCopy.Copy(newLayerId, image, pathCacheWithGuid);

            var indexAfterLayer = document.Layers.IndexOf(document.Layers.Find(x => x.ID == layerToCopy.ID));
            document.Layers.Insert(indexAfterLayer + 1, layer);

            // The add parameters are built from the copy's image, name and cache file, with the
            // source id as the preceding layer, so the processor inserts it above the source.
            AddImageLayerParameters parameters = new AddImageLayerParameters(layer.ImageSource, layer.Name, layer.CacheNameImageFile, layerToCopy.ID, false);
            EnqueueWithoutRender(document, new AddImageLayerAfterLayerOperation(layer.ID, parameters));
            return layer;
        }

        internal void SetImageOrientationBase(IImageDocument document, ImageOrientationEnum imageOrientationEnum)
        {
            // The orientation change is queued without a render, or added to the open batch.
            EnqueueWithoutRender(document, new SetImageOrientationOperation(imageOrientationEnum));
        }

        /// <summary>Set the new name for the specified layer.</summary>
        /// <param name="layer"></param>
        /// <param name="name"></param>
        protected internal void SetLayerNameBase(ILayer layer, string name)
        {
            // Renaming affects only the model; no processing operation is queued. A non-Layer
            // implementation is ignored.
            var dataLayer = layer as Layer;
            if (dataLayer != null)
            {
                dataLayer.Name = name;
                dataLayer.ChangeState();
            }
        }

        internal Task<IMiplImage> PrepareCloneAndStampBaseAsync(IImageDocument document)
        {
            // Asks the main processor to prepare over the whole canvas, a rectangle from (0,0) at
            // the current image size. The resulting image comes back through the task, and no
            // render is added.
            var imageSize = document.ImageStorage.ImageInfo.CurrentImageSize;
            Rectangle entireCanvasRect = new Rectangle(Point.Empty, imageSize);
            var op = new PrepareCloneAndStampOperation(entireCanvasRect, imageSize);

            return EnqueueOperationForMainWithoutRenderAsync(document, op);
        }

        internal Task<IMiplImage> CompleteCloneAndStampBaseAsync(IImageDocument document)
        {
            // The complete operation is queued on the clone-and-stamp processor first, and
            // ExitCloneAndStampMode is called right after queuing, without waiting for the task.
            var op = new CompleteCloneAndStampOperation();
            var task = EnqueueOperationCloneAndStampAsync(document, op);

            document.ProcessingManager.ExitCloneAndStampMode();
            return task;
        }

        internal async Task<ILayout> SetLuminosityMaskBaseAsync(IImageDocument document, uint layoutID)
        {
            // The id may name a layer or a filter; the layer is tried first. An unknown id returns
            // null before any operation is queued.
            ILayout layout = GetLayer(document, layoutID);
            layout = layout ?? GetFilter(document, layoutID);
            if (layout == null)
            {
                return null;
            }

            var op = new GetLuminosityMaskOperation();
            // The luminosity mask is computed on the main processor and awaited before anything
            // uses it.
            var luminosityMask = await EnqueueOperationForMainWithoutRenderAsync(document, op);

            // Each of the four processors (main, fit-to-screen, low and zoom) gets its own
            // operation instance carrying the same uncompressed mask, and all four are awaited
            // together.
            await Task.WhenAll(
                document.ProcessingManager.EnqueueOperationMainAsync(new SetUncompressedMaskOperation(layoutID, luminosityMask)),
                document.ProcessingManager.EnqueueOperationFitToScreenAsync(new SetUncompressedMaskOperation(layoutID, luminosityMask)),
                document.ProcessingManager.EnqueueOperationLowAsync(new SetUncompressedMaskOperation(layoutID, luminosityMask)),
                document.ProcessingManager.EnqueueOperationZoomAsync<bool>(new SetUncompressedMaskOperation(layoutID, luminosityMask))
                );

            // Sends whatever main batch exists, even an empty one, and waits for the renders
            // before the compressed mask is stored on the model. It also resets the batch depth to
            // zero.
            await EndUpdateWaitRenderAsync(document,document.CancellationToken);

            layout.Mask = luminosityMask.CompressMaskData();
            return layout;
        }

        internal Task<IMiplImage> GetMergedImageBaseAsync(IImageDocument document)
        {
            var imageSize = document.ImageStorage.ImageInfo.CurrentImageSize;
            // Builds the merged image at the current image size on the main processor; no render
            // is added.
            var op = new GetMergedImageOperation(imageSize);

            return document.ProcessingManager.EnqueueOperationMainAsync(op);
        }

        /// <summary>Sets name of the cached file for this layer.</summary>
        /// <param name="layer">The layer.</param>
        /// <param name="cacheNameImageFile">Name of the cache image file.</param>
        internal void SetLayerCacheNameImageFileBase(ILayer layer, string cacheNameImageFile)
        {
            // Adjustment layers keep no image file, so the call is ignored for them. Any other
            // layer must be a concrete Layer for the cast below.
            if (layer.LayerType == LayerTypeEnum.Adjustment)
            {
                return;
            }

            ((Layer)layer).CacheNameImageFile = cacheNameImageFile;
        }

        /// <summary>Removes Layer.</summary>
        /// <param name="layerID">The layer id.</param>
        /// <returns> Previous layer.</returns>
        protected internal ILayer RemoveLayerBase(IImageDocument document, uint layerID)
        {
            var layer = document.Layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return null;
            }

            // The index of the layer below is computed before removal. Removing index 3 returns
            // the layer now at index 2; removing index 0 returns the new bottom layer at index 0.
            // At least one layer must remain, because the result is read by index after the
            // removal.
            var indexPreviosLayer = GetPosPreviosLayer(document, layer as Layer);
            var pos = document.Layers.IndexOf(layer);
            document.Layers.Remove(layer);
            // Every layer from the removed position upward has shifted down one place, so each is
            // marked changed.
            ChangeLayersStateAfterPos(document, pos);
            Enqueue(document, new RemoveLayerOperation(layerID));
            return document.Layers[indexPreviosLayer];
        }

        protected internal void RemoveFilterBase(IImageDocument document, ILayer layer, uint filterID, CancellationToken cancellationToken)
        {
            // A null layer or a filter id that the group cannot find leaves everything unchanged.
            var filter = layer?.FiltersGroup.FindFilter(filterID);
            if (filter == null)
            {
                return;
            }

            RemoveFilterFromLayer(document, layer, filter, cancellationToken);
        }

        /// <summary> Change Original </summary>
        /// <param name="imageData"></param>
        internal void ChangeOriginal(IImageDocument document, MiplImageData imageData)
        {
            // The new original goes through Enqueue, so outside a batch it is rendered at once.
            Enqueue(document, new SetImageAsOriginalOperation(imageData));
        }

        internal void SetIsPresetChanged(ILayer layer)
        {
            ((Layer)layer).IsPresetChanged = true;
            ((Layer)layer).FiltersGroup.Uuid = string.Empty;
        }

        internal void SetIsWorkspaceChanged(ILayer layer)
        {
            ((Layer)layer).IsWorkspaceChanged = true;
            ((Layer)layer).SetWorkspaceId(Guid.NewGuid().ToString());
        }

        internal IFiltersGroupDTO SetFilterGroupBase(IImageDocument document, ILayer layer, List<IFilterDTO> filters)
        {
            // Replaces the layer's filter group in the model only; no processing operation is
            // queued here. The new group gets its own id, and the preset-changed flag is cleared.
            // A non-Layer input returns null.
            Layer dataLayer = layer as Layer;
            if (dataLayer == null)
            {
                return null;
            }

            var newFiltersGroup = _filtersGroupFactory.CreateFiltersGroupDTO(document.NumberGeneratorService.GetNextID());
            newFiltersGroup.SetFilters(filters);

            dataLayer.FiltersGroup = newFiltersGroup;
            dataLayer.ChangeState();
            dataLayer.IsPresetChanged = false;
            return newFiltersGroup;
        }

        protected internal void MoveLayerBase(IImageDocument document, uint layerID, uint moveOverLayerID)
        {
            // Both ids must exist, or nothing changes. The layer is removed and then inserted at
            // the target's original index. Example with [A,B,C,D]: moving B over D gives
            // [A,C,D,B], and moving D over B gives [A,D,B,C].
            int layerIndex = document.Layers.FindIndex(x => x.ID == layerID);
            if (layerIndex == -1)
            {
                return;
            }

            int moveOverLayerIndex = document.Layers.FindIndex(x => x.ID == moveOverLayerID);
            if (moveOverLayerIndex == -1)
            {
                return;
            }

            ILayer layer = document.Layers[layerIndex];
            document.Layers.RemoveAt(layerIndex);
            document.Layers.Insert(moveOverLayerIndex, layer);

            // Marks the layers from the lower to the higher of the two indices as changed,
            // excluding the higher index itself.
            ChangeLayersStateRange(document, layerIndex, moveOverLayerIndex);

            Enqueue(document, new MoveLayerOperation(layerID, moveOverLayerID));
        }

        protected internal void SetLayerOpacityBase(IImageDocument document, uint layerID, double opacity)
        {
            // Updates the model's opacity, marks the layer changed, and queues the change; an
            // unknown id does nothing.
            var layer = document.Layers.Find(x => x.ID == layerID) as Layer;
            if (layer == null)
            {
                return;
            }
            layer.Opacity = opacity;
            layer.ChangeState();
            Enqueue(document, new SetLayerOpacityOperation(layerID, opacity));
        }

        protected internal ILayer SetFiltersAmountBase(IImageDocument document, uint layerID, double newAmount)
        {
            // Sets the amount in the model and queues it; returns the layer, or null for an
            // unknown id.
            var layer = document.Layers.Find(x => x.ID == layerID) as Layer;
            if (layer == null)
            {
                return null;
            }

            layer.FiltersAmount = newAmount;
            layer.ChangeState();
            Enqueue(document, new SetFiltersAmountOperation(layer.ID, newAmount));
            return layer;
        }

        protected internal void SetFilterOpacityBase(IImageDocument document, uint layerID, uint filterID, double opacity)
        {
            // Both the layer and the filter, searched at any depth, must exist. The same operation
            // type used for layer opacity is sent with the filter's id.
            ILayer layer = document.Layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return;
            }

            IFilterDTO filter = GetFilterByID(document, layerID, filterID);
            if (filter == null)
            {
                return;
            }
            ((FilterDTO)filter).Opacity = opacity;

            // Marks the layer, the filter and, for a nested filter, each of its ancestors as
            // changed.
            ChangeStatesIfFilterChanged(layer, filterID);

            Enqueue(document, new SetLayerOpacityOperation(filterID, opacity));
        }

        protected internal void SetFilterEnabledBase(IImageDocument document, uint layerID, uint filterID, bool isEnable)
        {
            ILayer layer = document.Layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return;
            }

            IFilterDTO filter = GetFilterByID(document, layerID, filterID);
            if (filter == null)
            {
                return;
            }

            // Disabling always records DisableByUser, never DisableInHierarchy; enabling records
            // Enable.
            if (isEnable)
            {
                ((FilterDTO)filter).LayerEnabled = LayerEnabledEnum.Enable;
            }
            else
            {
                ((FilterDTO)filter).LayerEnabled = LayerEnabledEnum.DisableByUser;
            }

            ChangeStatesIfFilterChanged(layer, filterID);
            Enqueue(document, new SetLayerEnableOperation(filterID, isEnable));
        }

        internal void SetFilterWrappedBase(IImageDocument document, uint layerID, uint filterID, bool isFilterWrapped)
        {
            // The wrapped flag is kept in the model only; no processing operation is queued.
            if (document.Layers?.Find(x => x.ID == layerID) == null)
            {
                return;
            }

            IFilterDTO filter = GetFilterByID(document, layerID, filterID);
            if (filter == null)
            {
                return;
            }

            ((FilterDTO)filter).IsFilterWrapped = isFilterWrapped;
        }

        internal void SetAllFilterDisableForExtraFilterBase(IImageDocument document, uint layerID)
        {
            // Sends disable operations for the top-level filters but does not change their model
            // state, so the enable counterpart can restore them later. Example: an image layer
            // with [DEVELOP, A=Enable, B=DisableByUser, C=DisableInHierarchy] sends disables for A
            // and C only.
            ILayer layer = document.Layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return;
            }

            List<IFilterDTO> allFilters = layer.FiltersGroup.Filters.ToList();

            for (int i = 0; i < allFilters.Count; i++)
            {
                // On an image layer, the filter at index 0 is always left untouched.
                if (i == 0 && layer.LayerType == LayerTypeEnum.Image)
                {
                    continue;
                }

                if (allFilters[i].LayerEnabled == LayerEnabledEnum.DisableByUser)
                {
                    continue;
                }

                Enqueue(document, new SetLayerEnableOperation(allFilters[i].ID, false));
            }
        }

        internal void SetAllFilterEnableForExtraFilterBase(IImageDocument document, uint layerID)
        {
            // Sends enable operations only for filters whose model state is Enable. In the example
            // above only A is re-enabled, while C stays disabled in the processor.
            ILayer layer = document.Layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return;
            }

            List<IFilterDTO> allFilters = layer.FiltersGroup.Filters.ToList();

            for (int i = 0; i < allFilters.Count; i++)
            {
                if (i == 0 && layer.LayerType == LayerTypeEnum.Image)
                {
                    continue;
                }

                if (allFilters[i].LayerEnabled != LayerEnabledEnum.Enable)
                {
                    continue;
                }

                Enqueue(document, new SetLayerEnableOperation(allFilters[i].ID, true));
            }
        }

        internal IFiltersGroupDTO CloneFiltersGroupForNewPresetBase(IImageDocument document, uint layerID)
        {
            // Clones the layer's filter group and drops the first top-level lens-correction filter
            // from the clone. Returns null for an unknown layer.
            ILayer layer = document.Layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return null;
            }

            IFiltersGroupDTO clonedPresetFilters = layer.FiltersGroup.Clone();

            IFilterDTO filterLensCorrection = clonedPresetFilters.Filters.FirstOrDefault(x => x.FilterType == FilterType.LensCorrection);
            if (filterLensCorrection != null)
            {
                clonedPresetFilters.Remove(filterLensCorrection);
            }

            return clonedPresetFilters;
        }

        protected internal void SetLayerBlendModeBase(IImageDocument document, uint layerID, MiplBlendMode blendMode)
        {
            // Sets the blend mode and its changed flag in the model, then queues the operation; an
            // unknown id does nothing.
            var layer = document.Layers.Find(x => x.ID == layerID) as Layer;
            if (layer == null)
            {
                return;
            }

            layer.BlendMode = blendMode;
            layer.IsBlendModeChanged = true;
            layer.ChangeState();
            Enqueue(document, new SetBlendModeOperation(layerID, blendMode));
        }

        internal void PreviewLayerBlendModeBase(IImageDocument document, uint layerID, MiplBlendMode blendMode)
        {
            // A preview goes only to the low-resolution queue with a low render, and the model's
            // blend mode stays as it was.
            ILayer layer = document.Layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return;
            }

            EnqueuePreview(document, new SetBlendModeOperation(layerID, blendMode), true);
        }

        internal void PreviewFilterBlendModeBase(IImageDocument document, uint layerID, uint filterID, MiplBlendMode blendMode)
        {
            // The filter lookup fails for an unknown layer, so that case needs no separate check.
            IFilterDTO filter = GetFilterByID(document, layerID, filterID);
            if (filter == null)
            {
                return;
            }

            EnqueuePreview(document, new SetBlendModeOperation(filterID, blendMode), true);
        }

        internal void ReturnBlendModeAfterPreviewBase(IImageDocument document, uint layerID, MiplBlendMode blendMode)
        {
            ILayer layer = document.Layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return;
            }

            // Restores the given mode on the low queue without a render. It then queues an empty
            // pause operation on the zoom processor with a render, which redraws the zoom view
            // when zoom processing is allowed.
            EnqueuePreview(document, new SetBlendModeOperation(layerID, blendMode), false);

            var operation = new PauseOperation<bool>((p) =>
            {
                return true;
            });
            EnqueueOperationOnlyForZoom(document, operation, true);
        }

        internal void AddEmptyOperationBase(IImageDocument document)
        {
            // A no-op operation sent through Enqueue. Outside a batch it triggers a fit-to-screen
            // render and, if allowed, a zoom render; inside a batch it makes the batch non-empty,
            // so EndUpdate renders.
            var operation = new PauseOperation<bool>((p) =>
            {
                return true;
            });
            Enqueue(document, operation);
        }

        protected internal void SetFilterBlendModeBase(IImageDocument document, uint layerID, uint filterID, MiplBlendMode blendMode)
        {
            // The filter may sit at any depth. Its blend mode and changed flag are set in the
            // model, then the operation is queued with the filter's id.
            IFilterDTO filter = GetFilterByID(document, layerID, filterID);
            if (filter == null)
            {
                return;
            }

            ((FilterDTO)filter).BlendMode = blendMode;
            ((FilterDTO)filter).IsBlendModeChanged = true;

            ChangeStatesIfFilterChanged(document, layerID, filterID);

            Enqueue(document, new SetBlendModeOperation(filterID, blendMode));
        }

        internal void ChangeLayerEnabledBase(IImageDocument document, uint layerID)
        {
            // The layer is typed as Layer, so the private ChangeLayerEnabled overload is chosen.
            // That overload queues an operation only when the enabled/disabled boolean actually
            // changes.
            var layer = document.Layers.Find(x => x.ID == layerID) as Layer;

            if (layer == null)
            {
                return;
            }

            layer.ChangeState();

            // isNext is true when the layer lies above the current one. With no current layer,
            // IndexOf gives -1, so every layer counts as next.
            bool isNext = document.Layers.IndexOf(layer) > document.Layers.IndexOf(document.CurrentLayer);
            LayerEnabledEnum newLayerEnabled = LayerEnableEnumConverter.ChangeEnabledConvert(layer.LayerEnabled, isNext);
            ChangeLayerEnabled(document, layer, newLayerEnabled);
        }

        internal void PrepareFilterDodgeBurnBase(IImageDocument document, uint layerID, uint filterDodgeBurnID)
        {
            // Walks from the dodge-burn filter to its overlay sub-filter and then to the black and
            // white sub-filters. Any missing link throws NullReferenceException, which is logged
            // and rethrown as an Exception prefixed "Changed layer logic." A black filter that
            // already has a mask leaves everything unchanged.
            try
            {
                ILayer layer = document.Layers.Find(x => x.ID == layerID);
                var dodgeBurnFilter = layer.FiltersGroup.Filters.FirstOrDefault(x => x.ID == filterDodgeBurnID).SubFilters.FirstOrDefault(x => x.FilterType == FilterType.DodgeBurnOverlayLayer);
                var filterBlack = dodgeBurnFilter.SubFilters.FirstOrDefault(x => x.FilterType == FilterType.DodgeBurnBlackLayer);
                var filterWhite = dodgeBurnFilter.SubFilters.FirstOrDefault(x => x.FilterType == FilterType.DodgeBurnWhiteLayer);

                if (filterBlack.Mask != null)
                {
                    return;
                }

                // Black-layer effects named "A" are set to 1 and all others to 0. Each value goes
                // only to the zoom processor, with a zoom render.
                filterBlack.Effects.ForEach(x =>
                {
                    var effectMIPL = (IEffectMIPL)x;
                    if (effectMIPL.ParamName == "A")
                    {
                        ((EffectDTO)x).Value = 1;
                    }
                    else
                    {
                        ((EffectDTO)x).Value = 0;
                    }

                    SetEffectParameterForDodgeBurn(document, layerID, filterBlack.ID, effectMIPL.EffectID, effectMIPL.ParamName, effectMIPL.GetValue());
                    x.ChangeState();
                });

                ChangeStatesIfFilterChanged(layer, filterBlack.ID);

                // Every white-layer effect is set to 1 and sent only to the zoom processor.
                filterWhite.Effects.ForEach(x =>
                {
                    var effectMIPL = (IEffectMIPL)x;

                    ((EffectDTO)x).Value = 1;
                    SetEffectParameterForDodgeBurn(document, layerID, filterWhite.ID, effectMIPL.EffectID, effectMIPL.ParamName, effectMIPL.GetValue());
                    x.ChangeState();
                });

                ChangeStatesIfFilterChanged(layer, filterWhite.ID);

                ((FilterDTO)dodgeBurnFilter).BlendMode = MiplBlendMode.Overlay;
                EnqueueOperationOnlyForZoom(document, new SetBlendModeOperation(dodgeBurnFilter.ID, MiplBlendMode.Overlay), false);
                EnqueueOperationOnlyForZoom(document, new CreateMaskWithSizeOperation(filterBlack.ID, 0.5f), true);
            }
            catch (Exception ex)
            {
                Log.Warning(ex);
                throw new Exception("Changed layer logic. " + ex.Message);
            }
        }

        internal void PreviewSetOpacityBase(IImageDocument document, uint layerID, double newOpacity)
        {
            // Unlike the blend-mode preview, this also writes the opacity into the model; the
            // operation goes only to the low queue.
            var layer = document.Layers.Find(x => x.ID == layerID) as Layer;
            if (layer == null)
            {
                return;
            }

            layer.Opacity = newOpacity;
            layer.ChangeState();

            EnqueuePreview(document, new SetLayerOpacityOperation(layerID, newOpacity), true);
        }

        internal ILayer PreviewSetFiltersAmountBase(IImageDocument document, uint layerID, double newAmount)
        {
            // Writes the amount into the model and previews it on the low queue only; returns null
            // for an unknown id.
            var layer = document.Layers.Find(x => x.ID == layerID) as Layer;
            if (layer == null)
            {
                return null;
            }

            layer.FiltersAmount = newAmount;
            layer.ChangeState();

            EnqueuePreview(document, new SetFiltersAmountOperation(layer.ID, newAmount), true);
            return layer;
        }

        internal void PreviewSetOpacityFilterBase(IImageDocument document, uint layerID, uint filterID, double newOpacity)
        {
            // Writes the filter's opacity into the model and previews it on the low queue only.
            var filter = GetFilterByID(document, layerID, filterID);
            if (filter == null)
            {
                return;
            }
            ((FilterDTO)filter).Opacity = newOpacity;
            ChangeStatesIfFilterChanged(document, layerID, filterID);

            EnqueuePreview(document, new SetLayerOpacityOperation(filterID, newOpacity), true);
        }

        internal void SetDevelopParameterValueBase(IImageDocument document, uint layerID, string paramName, double value)
        {
            var layer = document.Layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return;
            }

            // Only a top-level DEVELOP filter is used; a layer without one leaves everything
            // unchanged.
            IFilterDTO developFilter = layer.FiltersGroup.Filters.FirstOrDefault(filter => filter.FilterType == FilterType.DEVELOP);

            if (developFilter == null)
            {
                return;
            }

            SetDevelopParameterValue(document, layer, developFilter, paramName, value);
        }

        protected internal IEffectDTO SetEffectParameterBase(IImageDocument document, IEffectDTO effect, IEffectDTO historyEffect, bool clearCache = false)
        {
            // The passed effect may be a detached copy. Its LayerID and FilterID locate the live
            // filter, and the live effect is matched by ParamName and EffectName. That effect must
            // exist, or ChangeState below throws on null.
            var layerID = ((EffectDTO)effect).LayerID;
            var filterID = ((EffectDTO)effect).FilterID;
            var filterWithEffect = GetFilterByID(document, layerID, filterID);
            if (filterWithEffect == null)
            {
                return null;
            }

            var effectForUpdate = filterWithEffect.Effects.Find(y => y.ParamName == effect.ParamName && y.EffectName == effect.EffectName);

            ChangeStatesIfFilterChanged(document, layerID, filterID);
            effectForUpdate.ChangeState();

            // With a history effect, normalized Temperature/Tint values are translated to this
            // image's defaults; otherwise the plain value is used.
            return InternalSetEffectParameter(document, effectForUpdate, historyEffect, clearCache);
        }

        protected internal IEffectDTO SetEffectParameterBase(IImageDocument document, IEffectDTO effect, double value, bool clearCache = false)
        {
            // Same lookup as the history overload, but the raw value is written and sent directly.
            var layerID = ((EffectDTO)effect).LayerID;
            var filterID = ((EffectDTO)effect).FilterID;
            var filterWithEffect = GetFilterByID(document, layerID, filterID);
            if (filterWithEffect == null)
            {
                return null;
            }

            var effectForUpdate = filterWithEffect.Effects.Find(y => y.ParamName == effect.ParamName && y.EffectName == effect.EffectName);

            ChangeStatesIfFilterChanged(document, layerID, filterID);
            effectForUpdate.ChangeState();

            return InternalSetEffectParameter(document, effectForUpdate, value, clearCache);
        }

        /// <summary>
        /// Clones the live effect and sets the value only on the clone, so the model's value is
        /// unchanged while the layer and filter are still marked changed. Returns the clone.
        /// Sharpening, Denoise and the lens-correction chromatic-aberration parameters are sent to
        /// zoom only; all others go to the low queue.
        /// </summary>
        public IEffectDTO PreviewSetEffectParameterBase(IImageDocument document, IEffectDTO effect, double value)
        {
            var layerID = ((EffectDTO)effect).LayerID;
            var filterID = ((EffectDTO)effect).FilterID;
            var filterWithEffect = GetFilterByID(document, layerID, filterID);
            if (filterWithEffect == null)
            {
                return null;
            }

            var effectForUpdate = (EffectDTO)filterWithEffect.Effects.Find(y => y.ParamName == effect.ParamName && y.EffectName == effect.EffectName).Clone();
            effectForUpdate.Value = value;
            var effectForUpdateMIPL = (IEffectMIPL)effectForUpdate;

            ChangeStatesIfFilterChanged(document, layerID, filterID);

            // The lens-correction preview flag is updated from the effect and parameter names
            // before routing, so the render settings built later can use it.
            _layersSettingsHelper.SetIsLensCorrectionPreviewFlag(effect.EffectName, effect.ParamName);
            if (filterWithEffect.FilterType == FilterType.Sharpening
            || filterWithEffect.FilterType == FilterType.Denoise
            || (filterWithEffect.FilterType == FilterType.LensCorrection && (effect.ParamName == "ChromaticAberrationB" || effect.ParamName == "ChromaticAberrationR")))
            {
                SetPreviewEffectParameterWithoutLowRes(document, effectForUpdateMIPL.FilterID, effectForUpdateMIPL.EffectID, effectForUpdateMIPL.ParamName, effectForUpdateMIPL.GetValue());
            }
            else
            {
                SetPreviewEffectParameter(document, effectForUpdateMIPL.FilterID, effectForUpdateMIPL.EffectID, effectForUpdateMIPL.ParamName, effectForUpdateMIPL.GetValue());
            }

            return effectForUpdate;
        }

        public IEffectDTO SetParameterOptionalDataBase(IImageDocument document, IEffectDTO effect, object optionalData, CancellationToken cancellationToken)
        {
            // Passes true for caching, so file-based optional data is first copied into the
            // document cache, and the cached path or copy is what gets stored and sent.
            var layerID = ((EffectDTO)effect).LayerID;
            var filterID = ((EffectDTO)effect).FilterID;
            var filterWithEffect = GetFilterByID(document, layerID, filterID);
            if (filterWithEffect == null)
            {
                return null;
            }

            var effectForUpdate = filterWithEffect.Effects.Find(y => y.ParamName == effect.ParamName && y.EffectName == effect.EffectName);

            ChangeStatesIfFilterChanged(document, layerID, filterID);
            effectForUpdate.ChangeState();

            return InternalSetParameterOptionalData(document, effectForUpdate, optionalData, cancellationToken, true);
        }

        public IEffectDTO SetParameterOptionalDataInfoBase(IImageDocument document, IEffectDTO effect, string optionalDataInfo)
        {
            // Changes only the model's descriptive text; no operation is queued.
            var layerID = ((EffectDTO)effect).LayerID;
            var filterID = ((EffectDTO)effect).FilterID;
            var filterWithEffect = GetFilterByID(document, layerID, filterID);
            if (filterWithEffect == null)
            {
                return null;
            }

            var effectForUpdate = filterWithEffect.Effects.Find(y => y.ParamName == effect.ParamName && y.EffectName == effect.EffectName);

            return InternalSetParameterOptionalDataInfo(effectForUpdate, optionalDataInfo);
        }

        public IEffectDTO PreviewSetOptionalDataBase(IImageDocument document, IEffectDTO effect, object newOptionalData)
        {
            // The clone carries the new data to the low queue only. Unlike
            // PreviewSetEffectParameterBase, this returns the live, unchanged effect rather than
            // the clone.
            var layerID = ((EffectDTO)effect).LayerID;
            var filterID = ((EffectDTO)effect).FilterID;
            var filterWithEffect = GetFilterByID(document, layerID, filterID);
            if (filterWithEffect == null)
            {
                return null;
            }

            ChangeStatesIfFilterChanged(document, layerID, filterID);
            var effectForUpdate = filterWithEffect.Effects.Find(y => y.ParamName == effect.ParamName && y.EffectName == effect.EffectName);
            var effectForUpdateClone = (EffectDTO)effectForUpdate.Clone();

            effectForUpdateClone.OptionalData = newOptionalData;
            var effectForUpdateMIPL = (IEffectMIPL)effectForUpdateClone;

            SetPreviewParameterOptinalData(document, effectForUpdateMIPL.FilterID, effectForUpdateMIPL.EffectID, effectForUpdateMIPL.ParamName, effectForUpdateMIPL.OptionalData);

            return effectForUpdate;
        }

        #region for filters

        /// <summary>
        ///     Add new Adjustment layer.
        /// </summary>
        /// <param name="layerID">Is the identifier of Adjustment layer.</param>
        /// <param name="filterType"></param>
        /// <returns></returns>
        protected internal IFilterDTO AddFilterBase(IImageDocument document, uint layerID, FilterType filterType, IFilterDTO historyFilter)
        {
            // Order of work: look up the layer and filter info; return an existing DEVELOP filter,
            // made visible again, instead of a duplicate; pick the position; take the hidden flag
            // from the history filter; choose raw names when available; then create and insert. A
            // history filter also supplies the id and sub-filters, so a restored filter keeps its
            // ids.
            Layer layer = document.Layers.Find(x => x.ID == layerID) as Layer;

            if (layer == null)
            {
                return null;
            }

            var filterInfo = _filtersInfo.GetAdjustmentLayerInfo(filterType);
            if (filterInfo == null)
            {
                return null;
            }

            var exitedDevelopFilter = CheckDevelopAdjustmentLayer(filterType, layer);
            if (exitedDevelopFilter != null)
            {
                return exitedDevelopFilter;
            }

            bool isCanAddInFirstPosition = IsFilterCanAddInFirstPosition(filterType);

            var isHidden = false;
            if (historyFilter != null)
            {
                isHidden = historyFilter.IsHidden;
            }

            // Which effects are created depends on the layer type and on whether the layer is raw.
            var sourceEffects = filterInfo.GetEffects(layer.LayerType, layer.IsRaw);
            var name = filterInfo.Name;
            if (layer.IsRaw && !string.IsNullOrEmpty(filterInfo.NameRaw))
            {
                name = filterInfo.NameRaw;
            }
            var nameOriginal = filterInfo.NameOriginal;
            if (layer.IsRaw && !string.IsNullOrEmpty(filterInfo.NameRawOriginal))
            {
                nameOriginal = filterInfo.NameRawOriginal;
            }
            FilterDTO newFilter = CreateNewFilterBase(document, layer, layer.ID, name, nameOriginal, filterType, filterInfo.Order, sourceEffects, filterInfo.EffectsGroups, filterInfo.Child, historyFilter, isCanAddInFirstPosition, isHidden);

            // DEVELOP goes to index 0; every other type is appended after the existing filters.
            if (isCanAddInFirstPosition)
            {
                layer.FiltersGroup.Insert(0, newFilter);
            }
            else
            {
                layer.FiltersGroup.Add(newFilter);
            }
            layer.ChangeState();
            return newFilter;
        }

        protected internal IFiltersGroupDTO CreateFilterGroupBase(IImageDocument document, ILayer layer, WorkspaceInfo workspace)
        {
            // Each filter in the workspace group is rebuilt for this layer with new ids, queuing
            // its add and effect operations, and the result replaces the layer's group. A missing
            // workspace group gives an empty group.
            IFiltersGroupDTO clonedPresetFilters = _workspacesList.GetWorkspaceFiltersGroup(workspace, layer.LayerType, layer.IsRaw);
            (layer as Layer)?.SetWorkspaceId(workspace?.Identifier);

            List<IFilterDTO> newFiltersList = new List<IFilterDTO>();
            foreach (IFilterDTO filter in (clonedPresetFilters?.Filters).OrEmptyIfNull())
            {
                FilterDTO newFilter = CreateNewFilterBase(document, layer, layer.ID, filter.Name, filter.NameOriginal, filter.FilterType, filter.OrderNumber, filter.Effects.ToList(), filter.EffectsGroups, filter.SubFilters, null);
                newFiltersList.Add(newFilter);
            }

            return SetFilterGroupBase(document, layer, newFiltersList);
        }

        private IFiltersGroupDTO GetWorkspaceFilterGroupBase(IImageDocument document, uint layerID, string workspaceId)
        {
            // Returns null for an unknown layer; otherwise the group depends on the layer's type
            // and raw flag.
            ILayer layer = document.Layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return null;
            }

            return _workspacesList.GetWorkspaceFiltersGroup(workspaceId, layer.LayerType, layer.IsRaw);
        }

        internal IFilterDTO GetLensCorrectionBase(IImageDocument document, uint layerID, CancellationToken cancellationToken,  bool isCreate = false)
        {
            var layer = document.Layers.Find(x => x.ID == layerID) as Layer;
            if (layer == null)
            {
                return null;
            }

            // Lens correction lives on an image layer. An adjustment layer at index 1, directly
            // above the bottom layer, uses the bottom layer's filter instead; at any other index
            // it has none. With isCreate, a missing filter is added at index 0.
            switch (layer.LayerType)
            {
                case LayerTypeEnum.Image:
                    {
                        return GetLensCorrection(document, layer, cancellationToken, isCreate);
                    }
                case LayerTypeEnum.Adjustment:
                    {
                        if (document.Layers.IndexOf(layer) == 1)
                        {
                            return GetLensCorrection(document, document.Layers[0] as Layer, cancellationToken, isCreate);
                        }

                        return null;
                    }
            }

            return null;
        }

        internal bool IsCanContainLensCorrectionFilterBase(IImageDocument document, uint layerID)
        {
            // The permission and the document's cancellation are checked first. The position rules
            // match GetLensCorrectionBase.
            if (!ApplicationHelper.Instance.IsEnabled(PermissionEnum.LensCorrection) || document.CancellationToken.IsCancellationRequested)
            {
                return false;
            }

            var layer = document.Layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return false;
            }

            switch (layer.LayerType)
            {
                case LayerTypeEnum.Image:
                    {
                        return true;
                    }
                case LayerTypeEnum.Adjustment:
                    {
                        if (document.Layers.IndexOf(layer) == 1)
                        {
                            return true;
                        }

                        return false;
                    }
            }

            return false;
        }

        internal async Task<bool> GetLayerHasSkyBaseAsync(IImageDocument document, uint layerID)
        {
            if (document.Layers.Find(x => x.ID == layerID) == null)
            {
                return false;
            }

            // The detection runs on the main processor without a render. An unknown layer returns
            // false without queuing anything, and ConfigureAwait(false) lets the continuation run
            // off the captured context.
            return await EnqueueOperationForMainWithoutRenderAsync(document, new PauseOperation<bool>(processing => processing.IsLayerHasSky(layerID))).ConfigureAwait(false);
        }

        internal async Task<bool> GetLayerHasSkinBaseAsync(IImageDocument document, uint layerID)
        {
            if (document.Layers.Find(x => x.ID == layerID) == null)
            {
                return false;
            }

            // Same pattern as the sky check, asking the processor whether the layer contains skin.
            return await EnqueueOperationForMainWithoutRenderAsync(document, new PauseOperation<bool>(processing => processing.IsLayerHasSkin(layerID))).ConfigureAwait(false);
        }

        internal async Task<bool> GetLayerHasPortraitBaseAsync(IImageDocument document, uint layerID)
        {
            if (document.Layers.Find(x => x.ID == layerID) == null)
            {
                return false;
            }

            // Same pattern, asking the processor whether the layer contains a portrait.
            return await EnqueueOperationForMainWithoutRenderAsync(document, new PauseOperation<bool>(processing => processing.IsLayerHasPortrait(layerID))).ConfigureAwait(false);
        }

        internal IFilterDTO SelectFilterBase(IImageDocument document, uint filterID)
        {
            // Only top-level filters of the current layer are searched. An unknown id sets both
            // the current filter and the current layout to null.
            IFilterDTO filter =  document.CurrentLayer?.FiltersGroup.Filters.Where(x => x.ID == filterID).FirstOrDefault();
            document.CurrentFilter = filter;
            document.CurrentLayout = filter;

            return filter;
        }

        internal IFilterDTO GetFilterDodgeBurnBase(IFilterDTO filterDodgeBurn)
        {
            // Returns the black sub-filter of the overlay sub-filter, or null when the overlay is
            // missing.
            IFilterDTO filterDodge = filterDodgeBurn.SubFilters.FirstOrDefault(x => x.FilterType == FilterType.DodgeBurnOverlayLayer);
            if (filterDodge == null)
            {
                return null;
            }

            return filterDodge.SubFilters.FirstOrDefault(x => x.FilterType == FilterType.DodgeBurnBlackLayer);
        }

        internal IFilterDTO GetParentFilterDodgeBurnBase(IImageDocument document, ILayer parentLayer)
        {
            if (parentLayer == null)
            {
                return null;
            }

            // The layer is re-read from the document by id, and its first top-level DodgeBurn
            // filter is returned.
            ILayer layer = document.Layers.Find(x => x.ID == parentLayer.ID);
            if (layer == null)
            {
                return null;
            }

            return layer.FiltersGroup.Filters.FirstOrDefault(x => x.FilterType == FilterType.DodgeBurn);
        }

        internal void ResetAllFiltersBase(IImageDocument document, uint layerID, CancellationToken cancellationToken)
        {
            Layer layer = document.Layers.Find(x => x.ID == layerID) as Layer;
            if (layer == null)
            {
                return;
            }

            // Resets every filter of the layer in turn, then marks the layer changed.
            ResetFilterGroup(document, layer, cancellationToken);
        }

        internal void ResetLensCorrection(IImageDocument document, uint layerID, CancellationToken cancellationToken)
        {
            Layer layer = document.Layers.Find(x => x.ID == layerID) as Layer;
            if (layer == null)
            {
                return;
            }

            // Acts only when the layer is at index 1, and then resets the entire filter group of
            // the bottom layer, not only its lens correction. The document must have at least two
            // layers.
            if (IsFirstAdjustmentLayer(document, layer))
            {
                ResetFilterGroup(document, (Layer)document.Layers[0], cancellationToken);
            }
        }

        internal void ResetFilterBase(IImageDocument document, uint layerID, uint filterID, CancellationToken cancellationToken)
        {
            ILayer layer = document.Layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return;
            }

            // The filter may be at any depth; both it and the layer must exist.
            IFilterDTO filter = GetFilterByID(document, layerID, filterID);
            if (filter == null)
            {
                return;
            }
            ResetFilter(document, layer, filter as FilterDTO, cancellationToken);
        }

        protected internal void MoveFilterBase(IImageDocument document, uint layerID, uint filterID, uint moveOverFilterID)
        {
            Layer layer = document.Layers.Find(x => x.ID == layerID) as Layer;
            if (layer == null)
            {
                return;
            }

            // Both ids must be top-level filters of the layer. The move operation is queued before
            // the model changes. Example: moving F0 over F2 in [F0,F1,F2] gives [F1,F2,F0] and
            // marks indices 0 and 1 changed.
            int filterIndex = layer.FiltersGroup.Filters.ToList().FindIndex(x => x.ID == filterID);
            int moveOverFilterIndex = layer.FiltersGroup.Filters.ToList().FindIndex(x => x.ID == moveOverFilterID);
            Enqueue(document, new MoveFilterOperation(filterID, moveOverFilterID));
            IFilterDTO filter = layer.FiltersGroup.Filters[filterIndex];
            layer.FiltersGroup.RemoveAt(filterIndex);
            layer.FiltersGroup.Insert(moveOverFilterIndex, filter);
            layer.ChangeState();
            ChangeFiltersStateRange(layer, filterIndex, moveOverFilterIndex);
        }

        internal List<IFilterDTO> GetFiltersListDodgeBurnBase(ILayer layer)
        {
            // Top-level filters only; sub-filters are not searched.
            return layer.FiltersGroup.Filters.Where(x => x.FilterType == FilterType.DodgeBurn).ToList();
        } 
        
        internal List<IFilterDTO> GetFiltersListSunLightRaysBase(ILayer layer)
        {
            // Top-level filters only, as for dodge-burn.
            return layer.FiltersGroup.Filters.Where(x => x.FilterType == FilterType.SunLightRaysEffect).ToList();
        }

        internal List<ILayer> CloneLayersBase(IImageDocument document)
        {
            List<ILayer> clonedLayers = new List<ILayer>();
            // Each layer is cloned through its own Clone, and the list keeps the stack order.
            document.Layers.ForEach(x => clonedLayers.Add((ILayer)(Layer)x.Clone()));
            return clonedLayers;
        }

        /// <summary> Set the new mask for the specified selection.</summary>
        /// <param name="document"></param>
        protected internal void SetMaskBase(IImageDocument document, ILayout layout, List<byte> mask)
        {
            // The mask is stored on the layout and queued under its id; a null mask is passed
            // through unchanged.
            layout.Mask = mask;
            Enqueue(document, new SetMaskOperation(layout.ID, mask));
        }

        internal IFiltersGroupDTO SetPresetBase(IImageDocument document, uint layerID, IFiltersGroupDTO presetData, CancellationToken cancellationToken)
        {
            if (presetData == null)
            {
                return null;
            }

            var layer = document.Layers.Find(x => x.ID == layerID) as Layer;
            if (layer == null)
            {
                return null;
            }

            // Skips a preset whose uuid matches the layer's current non-empty uuid, unless the
            // preset was marked changed since.
            if (!string.IsNullOrEmpty(layer.FiltersGroup.Uuid) && layer.FiltersGroup.Uuid == presetData.Uuid && !layer.IsPresetChanged)
            {
                return null;
            }

            layer.IsPresetChanged = true;

            // The amount is applied first, through Enqueue, before any filter values.
            SetFiltersAmountBase(document, layer.ID, presetData.Amount);

            // Lens correction filter workflow must be the first as for now, its changes history can affect the order of operations
            IFilterDTO lensCorrectionFilter = presetData.Filters?.FirstOrDefault(x => x.FilterType == FilterType.LensCorrection);
            if (lensCorrectionFilter != null)
            {
                // Lens correction is created on demand here, on this layer or on the bottom layer,
                // and filled from the preset.
                var lensCorrectionFilterDest = GetLensCorrectionBase(document, layer.ID, cancellationToken, true);
                if (lensCorrectionFilterDest != null)
                {
                    InternalSetFilterValues(document, layerID, lensCorrectionFilter, lensCorrectionFilterDest, cancellationToken);
                }
            }

            // Only filters the layer already has are updated. A preset filter with no matching
            // type on the layer is ignored, and a layer filter with no preset counterpart is
            // reset.
            foreach (var filter in layer.FiltersGroup.Filters)
            {
                if (filter.FilterType == FilterType.LensCorrection)
                {
                    continue;
                }

                IFilterDTO filterSource = null;

                if (presetData.Filters != null)
                {
                    filterSource = presetData.Filters.FirstOrDefault(x => x.FilterType == filter.FilterType);
                }

                InternalSetFilterValues(document, layerID, filterSource, filter, cancellationToken);
            }

            // After a preset is applied, the workspace counts as changed, with a fresh random id,
            // and the preset's uuid is recorded.
            layer.IsPresetChanged = false;

            layer.IsWorkspaceChanged = true;
            layer.SetWorkspaceId(Guid.NewGuid().ToString());

            layer.FiltersGroup.Uuid = presetData.Uuid;
            layer.ChangeState();
            return layer.FiltersGroup;
        }

        protected internal virtual IFiltersGroupDTO SetWorkspaceBase(IImageDocument document, uint layerID, string workspaceId, CancellationToken cancellationToken)
        {
            // Skips when the layer already uses this workspace and has not changed. Otherwise
            // every filter is removed; on a non-adjustment layer, DEVELOP filters are hidden and
            // reset rather than removed. Each workspace filter type is then added back, with
            // DEVELOP reusing the hidden one.
            IFiltersGroupDTO newWorkspace = GetWorkspaceFilterGroupBase(document, layerID, workspaceId);
            if (newWorkspace == null)
            {
                return null;
            }

            Layer layer = document.Layers?.Find(x => x.ID == layerID) as Layer;
            if (layer == null)
            {
                return null;
            }

            if (layer.WorkspaceIdentifier == workspaceId && !layer.IsWorkspaceChanged)
            {
                return null;
            }

            // ToList takes a snapshot because RemoveFilterBase changes the live collection during
            // the loop.
            layer.FiltersGroup.Filters.ToList().ForEach(x => RemoveFilterBase(document, layer, x.ID, cancellationToken));

            foreach (IFilterDTO filter in newWorkspace.Filters)
            {
                IFilterDTO newFilter = AddFilterBase(document, layerID, filter.FilterType, null);
                if (newFilter != null)
                {
                    if (newFilter.FilterType == FilterType.DEVELOP)
                    {
                        // DEVELOP values come from the effects of its sub-filters, matched by
                        // parameter name; other filters are copied one to one.
                        InternalSetDevelopFilterValues(document, layerID, filter, newFilter, cancellationToken);
                    }
                    else
                    {
                        InternalSetFilterValues(document, layerID, filter, newFilter, cancellationToken);
                    }

                }
            }

            layer.IsWorkspaceChanged = false;
            layer.SetWorkspaceId(workspaceId);
            layer.FiltersGroup.Uuid = newWorkspace.Uuid;
            layer.ChangeState();
            return layer.FiltersGroup;
        }

        protected internal IFiltersGroupDTO ForceSetPresetBase(IImageDocument document, uint layerID, IFiltersGroupDTO presetData, CancellationToken cancellationToken, bool cacheOptionalData = true)
        {
            // Unlike SetPresetBase, there is no uuid check. All filters are removed and the
            // preset's filters are rebuilt from scratch.
            if (presetData == null)
            {
                return null;
            }

            Layer layer = document.Layers.Find(x => x.ID == layerID) as Layer;
            if (layer == null)
            {
                return null;
            }

            // The amount comes from the layer's per-preset store.
            UpdateAmount(document, presetData, layer);

            layer.FiltersGroup.Filters.ForEachNullSafe(x => RemoveFilterBase(document, layer, x.ID, cancellationToken));

            foreach (IFilterDTO filter in presetData?.Filters.OrEmptyIfNull())
            {
                var filterInfo = _filtersInfo.GetAdjustmentLayerInfo(filter.FilterType);
                IFilterDTO newFilter = AddFilterBase(document, layerID, filter.FilterType, null);
                if (newFilter != null)
                {
                    if (newFilter.FilterType == FilterType.DEVELOP)
                    {
                        InternalSetDevelopFilterValues(document, layerID, filter, newFilter, cancellationToken);
                        // The develop sub-layer's children are rebuilt from the preset's, getting
                        // new ids and add operations.
                        InternalSetDevelopSubFilters(document, newFilter, filter, layer);
                    }
                    else
                    {
                        // With cacheOptionalData false, optional data is stored as given instead
                        // of being copied into the cache.
                        InternalSetFilterValues(document, layerID, filter, newFilter, cancellationToken, cacheOptionalData);
                    }
                }
            }

            layer.IsPresetChanged = false;

            layer.IsWorkspaceChanged = true;
            layer.SetWorkspaceId(Guid.NewGuid().ToString());

            layer.FiltersGroup.Uuid = presetData.Uuid;
            layer.ChangeState();

            return layer.FiltersGroup;
        }

        private void InternalSetDevelopSubFilters(IImageDocument document, IFilterDTO newFilter, IFilterDTO filterPreset, Layer layer)
        {
            // Acts only when both the new filter and the preset contain a
            // DevelopAdjustmentSubLayer with children. The new sub-layer's children are then
            // replaced with freshly created ones.
            IFilterDTO dcpFilter = newFilter.SubFilters?.FirstOrDefault(IsDevelopSublayer);
            IExtendedReadOnlyCollection<IFilterDTO> newDcpCFilter = filterPreset?.SubFilters?.FirstOrDefault(IsDevelopSublayer)?.SubFilters;

            if (dcpFilter != null && newDcpCFilter != null)
            {
                dcpFilter.SubFilters = CreateSubFilters(document, layer, dcpFilter.ID, newDcpCFilter, null);
            }
        }

        private static bool IsDevelopSublayer(IFilterDTO type)
        {
            return type.FilterType == FilterType.DevelopAdjustmentSubLayer;
        }

        private void UpdateAmount(IImageDocument document, IFiltersGroupDTO presetData, Layer layer)
        {
            // A preset without a uuid leaves the amount as it is. A uuid with no stored amount
            // uses 1.
            if (presetData.Uuid == null)
            {
                return;
            }

            var amount = layer.LayerPresetAmounts.ContainsKey(presetData.Uuid) ? layer.LayerPresetAmounts[presetData.Uuid] : 1;
            SetFiltersAmountBase(document, layer.ID, amount);
        }

        public async Task<TransformPreparedImages> PrepareTransformAsync(IImageDocument document, uint layerID)
        {
            Layer imageLayer = null;
            var isLayerFound = false;
            // Walks the stack from the bottom and remembers the last image layer at or below the
            // target. With [Image0, Adj1, Image2, Adj3], target Adj3 gives Image2 and target Adj1
            // gives Image0. Returns null if the target is missing or no image layer lies at or
            // below it.
            foreach (ILayer layer in document.Layers)
            {
                if (layer.LayerType == LayerTypeEnum.Image)
                {
                    imageLayer = (Layer)layer;
                }

                if (layer.ID == layerID)
                {
                    isLayerFound = true;
                    break;
                }
            }

            if (!isLayerFound || imageLayer == null)
            {
                return null;
            }

            // The first setting uses the current layer's size, not the target's, so CurrentLayer
            // must be set. Only the document setting applies the crop.
            ImageProcessorSettingsWrapper currentLayerSettings = GetTransformImageProcessorSettings(document.CurrentLayer.GetImageSize());
            ImageProcessorSettingsWrapper docSettings = GetTransformImageProcessorSettings(document.ImageStorage.ImageInfo.CurrentImageSize);
            docSettings.IsApplyCrop = true;
            var op = new PrepareTransformOperation(imageLayer.ID, currentLayerSettings, docSettings, document.ImageStorage.FlipRotateInfo);
            TransformImages images = await EnqueueOperationForMainWithoutRenderAsync(document, op);

            return new TransformPreparedImages
            {
                ForegroundImageLayer = imageLayer,
                ForegroundImage = images?.Foreground?.GetData(),
                BackgroundImage = images?.Background?.GetData()
            };
        }

        private ImageProcessorSettingsWrapper GetTransformImageProcessorSettings(Size size)
        {
            ImageResizing imageResizing = new ImageResizing();

            // Either dimension above 1700 switches to the fit-to-screen size; for example
            // 1600x1200 is kept, while 4000x3000 is reduced. The region covers the whole image,
            // and caching and preview quality are off.
            var previewSize = size.Width > 1700 || size.Height > 1700
                ? imageResizing.GetFitToScreenImageSize(size)
                : size;

            return new ImageProcessorSettingsWrapper()
            {
                ProcessingROI = new Rectangle(Point.Empty, size),
                ProcessingSize = previewSize,
                FinalRect = Rectangle.Empty,
                IsApplyCrop = false,
                IsExportMode = false,
                IsLensCorrectionPreview = false,
                IsPreviewQuality = false,
                IsUseCache = false
            };
        }

        public void SetTransformMatrixBase(IImageDocument document, SetTransformMatrixParameters parameters)
        {
            // First throws when the id is unknown, unlike the Find lookups elsewhere.
            var layer = document.Layers.First(l => l.ID == parameters.LayerID) as Layer;
            if (layer != null)
            {
                layer.TransformMatrix = parameters.Matrix;
                layer.ChangeState();
                if (parameters.IsPreviewProcessing)
                {
                    // A requested preview stays on only for an image layer without a synthetic
                    // texture; for any other layer it is turned off before being copied to the
                    // matrix.
                    parameters.IsPreviewProcessing = layer.LayerType == LayerTypeEnum.Image && !(layer.GetIsSyntheticTexture());
                }
            }

            // The matrix must be an AffineTransformWrapper. The document, crop, canvas,
            // original-layer and preview settings are written onto it before it is queued.
            AffineTransformWrapper transformMatrix = (AffineTransformWrapper)parameters.Matrix;
            transformMatrix.DocumentTransform = parameters.TransformFromDoc;
            transformMatrix.AppendCropTransform = parameters.AppendCropTransform;
            transformMatrix.PreferredCanvasSize = parameters.PreferredCanvasSize;
            transformMatrix.IsOriginalLayer = parameters.IsOriginalLayer;
            transformMatrix.IsPreviewProcessing = parameters.IsPreviewProcessing;

            Enqueue(document, new SetTransformMatrixOperation(parameters.LayerID, transformMatrix));
        }

        public Task<System.Windows.Media.Matrix?> GetTransformMatrixBase(IImageDocument document, uint layerID, bool matrixForDoc)
        {
            // The transform is read from the main processor without a render.
            var operation = new GetTransformMatrixOperation(layerID, matrixForDoc);
            return EnqueueOperationForMainWithoutRenderAsync(document, operation);
        }

        /// <summary>
        ///     Get Temperate\Tint value for specific pixel. Temperate and tint algorithm takes into account the source of
        ///     raw pictures. If point does not exist on synthetic pictures, will return stored values
        /// </summary>
        /// <param name="document"></param>
        /// <param name="pixelPosition"></param>
        protected TemperatureTintData GetTemperatureTintBase(IImageDocument document, System.Drawing.Point pixelPosition)
        {
            // Higher index means higher in the stack, so this picks the topmost enabled image
            // layer. Returns null when there is none or it has no image source.
            var layer = document.Layers.LastOrDefault(l => l.LayerType == LayerTypeEnum.Image && l.LayerEnabled == LayerEnabledEnum.Enable);
            return layer?.ImageSource?.GetTemperatureTintForImagePoint(pixelPosition);
        }

        /// <summary>
        ///     Get Temperate\Tint value for specific pixel. Temperate and tint algorithm takes into account the source of
        ///     raw pictures. If point does not exist on synthetic pictures, will return stored values
        /// </summary>
        /// <param name="document"></param>
        /// <param name="pixel"></param>
        protected TemperatureTintData GetTemperatureTintBase(IImageDocument document, PixelRGBFloat pixel)
        {
            // Same topmost-enabled-image-layer rule, for a pixel colour instead of a position.
            var layer = document.Layers.LastOrDefault(l => l.LayerType == LayerTypeEnum.Image && l.LayerEnabled == LayerEnabledEnum.Enable);
            return layer?.ImageSource?.GetTemperatureTintForImagePixel(pixel);
        }

        protected void ChangeLayerMaskStateBase(ILayer layer)
        {
            (layer as Layer)?.ChangeMaskState();
            (layer as Layer)?.ChangeState();
        }

        protected void ChangeFilterMaskStateBase(IImageDocument document, IFilterDTO filter, uint layerID)
        {
            // A null filter is ignored; otherwise its mask state changes and the change propagates
            // to its ancestors and layer.
            if (filter != null)
            {
                (filter as FilterDTO)?.ChangeMaskState();
                ChangeStatesIfFilterChanged(document, layerID, filter.ID);
            }
        }

        protected void LayoutMaskUpdateBase(IImageDocument document, MaskUpdateParameters maskUpdateParameters, Action<IImageDocument, MaskUpdateParameters, BitmapSource, List<byte>> maskChanged)
        {
            // The model receives the document, parameters and callback; the callback's signature
            // matches LayerMaskChangedBase and FilterMaskChangedBase.
            MaskUpdateModel model = new MaskUpdateModel(document, maskUpdateParameters, maskChanged);
            model.Update();
        }

        protected BitmapSource LayerMaskChangedBase(IImageDocument document, MaskUpdateParameters parameters, BitmapSource imageMask, List<byte> compressedMask)
        {
            BitmapSource returnMask = null;
            // The preview bitmap is always stored. The compressed mask is stored only on a full
            // update and only when the layer has a non-empty mask state. With caching, the mask is
            // cached under parameters.MaskState, but the layer is flagged cached only when its own
            // state equals that state. Returns null when no layout is given.
            if (parameters?.Layout != null)
            {
                var layer = parameters.Layout as Layer;
                layer.ImageMask = imageMask;

                if (!parameters.IsUpdateOnlyPreview)
                {
                    if (layer.MaskState != Guid.Empty)
                    {
                        layer.Mask = compressedMask;
                    }

                    if (parameters.IsCacheMask)
                    {
                        document.CacheManager.AddMaskToResources(parameters.MaskState, compressedMask);
                        if (layer.MaskState != Guid.Empty && layer.MaskState == parameters.MaskState)
                        {
                            layer.SetMaskCachedFlag();
                        }
                    }
                }
                returnMask = imageMask;
            }
            return returnMask;
        }

        protected BitmapSource FilterMaskChangedBase(IImageDocument document, MaskUpdateParameters parameters, BitmapSource imageMask, List<byte> compressedMask)
        {
            BitmapSource returnMask = null;
            if (parameters?.Layout != null)
            {
                // Finds the filter at any depth, taking the first layer that holds it, and applies
                // the same rules as for layer masks.
                foreach (ILayer layer in document.Layers)
                {
                    IFilterDTO filter = GetFilterByID(document, layer.ID, parameters.Layout.ID);
                    if (filter != null)
                    {
                        var filterDTO = filter as FilterDTO;
                        filterDTO.ImageMask = imageMask;
                        if (!parameters.IsUpdateOnlyPreview)
                        {
                            if (filterDTO.MaskState != Guid.Empty)
                            {
                                filterDTO.Mask = compressedMask;
                            }

                            if (parameters.IsCacheMask)
                            {
                                document.CacheManager.AddMaskToResources(parameters.MaskState, compressedMask);
                                if (filterDTO.MaskState != Guid.Empty && filterDTO.MaskState == parameters.MaskState)
                                {
                                    filterDTO.SetMaskCachedFlag();
                                }
                            }
                        }
                        returnMask = imageMask;
                        break;
                    }
                }
            }
            return returnMask;
        }

        protected Task<MiplMaskEmptyParameters> GetMaskEmptyParametersBaseAsync(IImageDocument document, uint layerID)
        {
            ILayer layer = GetLayer(document, layerID);
            if (layer == null)
            {
                // For an unknown layer the returned task itself is null, so callers must check for
                // null before awaiting.
                return null;
            }

            GetEmptyMaskModel model = new GetEmptyMaskModel();

            return model.MaskGetIsEmptyAsync(document.ProcessingManager, layer.ID);
        }

        protected bool ChangeLayerEnabled(IImageDocument document, ILayer layer, LayerEnabledEnum layerEnabled)
        {
            // Always queues the operation, even when nothing changes. Returns true only when the
            // stored state differs from the new one, and stores it afterwards.
            var isEnabled = LayerEnableEnumConverter.ConvertToBool(layerEnabled);
            Enqueue(document, new SetLayerEnableOperation(layer.ID, isEnabled));

            var result = layer.LayerEnabled != layerEnabled;
            ((Layer)layer).LayerEnabled = layerEnabled;
            return result;
        }

        private List<IEffectDTO> CreateFilterEffectsList(IImageDocument document, ILayer layer, uint parentID, List<IEffectDTO> infoEffectDTO)
        {
            List<IEffectDTO> finalEffectDTOs = new List<IEffectDTO>();
            // Effect descriptions are grouped by EffectName, and each group becomes one MIPL
            // effect with one new id shared by its parameters. Example: X(a), X(b), Y(c) gives two
            // ids, two AddEffectOperations and three EffectDTOs. Groups keep the order of first
            // appearance.
            List<IGrouping<string, IEffectDTO>> grouppedEffects = infoEffectDTO.GroupBy(p => p.EffectName, x => x).ToList();

            foreach (IGrouping<string, IEffectDTO> pair in grouppedEffects)
            {
                var effectID = document.NumberGeneratorService.GetNextID();
                List<EffectDTO> effects = new List<EffectDTO>();

                foreach (IEffectDTO item in pair)
                {
                    // Cancellation throws mid-way; add operations already queued for earlier
                    // groups stay queued.
                    document.CancellationToken.ThrowIfCancellationRequested();
                    EffectDTO newEffectDTO = CreateEffectDTO(layer, parentID, effectID, item);
                    effects.Add(newEffectDTO);
                }

                // The layer must be a concrete Layer, because its ImageSource is passed to the
                // effect.
                CreateEffectInMipl(document, ((Layer)layer).ImageSource, parentID, effectID, pair.Key, effects);

                finalEffectDTOs.AddRange(effects);
            }

            return finalEffectDTOs;
        }

        private EffectDTO CreateEffectDTO(ILayer layer, uint parentID, uint effectID, IEffectDTO effect)
        {
            // On raw image layers, Temperature and Tint are wrapped in NormalizedEffectDTO so
            // their values can be translated between images with different defaults. The template
            // is cloned either way, so the filter info stays untouched.
            EffectDTO newEffectDTO = layer.IsRaw && layer.LayerType == LayerTypeEnum.Image && (effect.ParamName == "Temperature" || effect.ParamName == "Tint")
                ? new NormalizedEffectDTO((EffectDTO)effect.Clone())
                : (EffectDTO)effect.Clone();

            newEffectDTO.EffectID = effectID;
            newEffectDTO.LayerID = layer.ID;
            newEffectDTO.FilterID = parentID; // ID of owner filter

            CheckEffectDefault(layer, newEffectDTO);
            newEffectDTO.ChangeState();

            return newEffectDTO;
        }

        private void CheckEffectDefault(ILayer layer, EffectDTO effect)
        {
            // Only raw image layers get image-specific defaults, and MIPLBlackWhiteEffect is
            // excluded. The default comes from the image source, or 0 when there is none;
            // non-linear parameters are converted to the model scale, and the value is reset to
            // the default.
            if (!layer.IsRaw || layer.LayerType != LayerTypeEnum.Image || effect.EffectName == "MIPLBlackWhiteEffect")
            {
                return;
            }

            var imageSource = ((Layer)layer).ImageSource;
            if (_disposed)
            {
                return;
            }

            float value = imageSource?.GetImageSpecificDefaultParameter(effect.EffectName, effect.ParamName) ?? 0;

            if (effect.IsNonLinearForRaw)
            {
                effect.Default = effect.ConverterToModel(value, effect);
            }
            else
            {
                effect.Default = value;
            }

            effect.Value = effect.Default;
        }

        private FilterDTO CreateNewFilterBase(IImageDocument document, ILayer layer, uint parentID, string name, string nameOriginal, FilterType filterType, int filterOrderNumber, List<IEffectDTO> effectsDTO, List<EffectsGroup> effectsGroups, IExtendedReadOnlyCollection<IFilterDTO> subFilters, IFilterDTO historyFilter, bool isFirstChild = false)
        {
            // The id comes from the history filter when one is given, so a restored filter keeps
            // it. The add operation is queued before the effects and sub-filters, so the processor
            // sees the parent first. This overload always creates a visible filter.
            uint id;
            if (historyFilter != null)
            {
                id = historyFilter.ID;
            }
            else
            {
                id = document.NumberGeneratorService.GetNextID();
            }

            FilterDTO newFilter = new FilterDTO(filterType, name, nameOriginal, filterOrderNumber, effectsGroups, id, parentID, false, layer.ID);
            Enqueue(document, new AddFilterLayerOperation(parentID, id, isFirstChild));

            IExtendedReadOnlyCollection<IFilterDTO> extendedFilters = null;
            if (historyFilter != null)
            {
                extendedFilters = historyFilter.SubFilters;
            }

            newFilter.Effects = CreateFilterEffectsList(document, layer, id, effectsDTO);
            newFilter.SubFilters = CreateSubFilters(document, layer, newFilter.ID, subFilters, extendedFilters);

            return newFilter;
        }

        private FilterDTO CreateNewFilterBase(IImageDocument document, ILayer layer, uint parentID,
            string name, string nameOriginal, FilterType filterType, int filterOrderNumber,
            List<IEffectDTO> effectsDTO, List<EffectsGroup> effectsGroups, List<AdjustmentLayerInfo> subFilters, IFilterDTO historyFilter, bool isFirstChild = false, bool isHidden = false)
        {
            // Same as the overload above, but the sub-filters are described by AdjustmentLayerInfo
            // and the hidden flag is passed in.
            uint id;
            if (historyFilter != null)
            {
                id = historyFilter.ID;
            }
            else
            {
                id = document.NumberGeneratorService.GetNextID();
            }

            FilterDTO newFilter = new FilterDTO(filterType, name, nameOriginal, filterOrderNumber, effectsGroups, id, parentID, isHidden, layer.ID);
            Enqueue(document, new AddFilterLayerOperation(parentID, id, isFirstChild));

            IExtendedReadOnlyCollection<IFilterDTO> extendedFilters = null;
            if (historyFilter != null)
            {
                extendedFilters = historyFilter.SubFilters;
            }

            newFilter.Effects = CreateFilterEffectsList(document, layer, id, effectsDTO);
            newFilter.SubFilters = CreateSubFilters(document, layer, newFilter.ID, subFilters, extendedFilters);

            return newFilter;
        }

        private void ResetFilter(IImageDocument document, ILayer layer, FilterDTO filterDTO, CancellationToken cancellationToken)
        {
            // Resets the filter's own data, then its sub-filters, then the DEVELOP toggles and
            // default colour profile (passing no source selects the defaults), and finally marks
            // the states changed.
            ResetFilterData(document, filterDTO);
            ResetSubFilters(document, filterDTO.SubFilters);
            SetDevelopParameters(document, layer, null, filterDTO, cancellationToken);
            ChangeStatesIfFilterChanged(layer, filterDTO.ID);
        }

        private bool IsFirstAdjustmentLayer(IImageDocument document, Layer layer)
        {
            // Requires at least two layers, because index 1 is read directly.
            return layer == document.Layers[1];
        }

        private void InternalSetFilterValues(IImageDocument document, uint layerID, IFilterDTO filterSource, IFilterDTO filterDestination, CancellationToken cancellationToken, bool cacheOptionalData = true)
        {
            // A null destination does nothing. A null source resets the destination, except lens
            // correction, which keeps its values. Otherwise properties and effects are copied,
            // then sub-filters are matched by type and copied recursively; an unmatched sub-filter
            // is skipped through the null destination check.
            if (filterDestination == null)
            {
                return;
            }

            if (filterSource == null)
            {
                if (filterDestination.FilterType == FilterType.LensCorrection)
                {
                    return;
                }

                ResetFilterBase(document, filterDestination.ParentLayerID, filterDestination.ID, cancellationToken);
                return;
            }

            InternalSetFilterProperties(document, layerID, filterSource, filterDestination, cancellationToken);

            foreach (IEffectDTO effect in filterSource.Effects)
            {
                IEffectDTO effectDest = null;
                // In the workspace editor, effects must match by both names. Elsewhere, a match on
                // parameter name alone is accepted as a fallback.
                if (ApplicationHelper.Instance.AppInfo.ApplicationID == ApplicationIDEnum.WorkspaceEditor)
                {
                    effectDest = filterDestination.Effects.FirstOrDefault(x => x.ParamName == effect.ParamName && x.EffectName == effect.EffectName);
                }
                else
                {
                    effectDest = filterDestination.Effects.FirstOrDefault(x => x.ParamName == effect.ParamName && x.EffectName == effect.EffectName)
                                      ?? filterDestination.Effects.FirstOrDefault(x => x.ParamName == effect.ParamName);
                }

                if (effectDest != null)
                {
                    InternalSetEffect(document, effect, effectDest, cancellationToken, cacheOptionalData);
                }
            }

            ((FilterDTO)filterDestination).ChangeState();

            if (filterSource.SubFilters == null || filterDestination.SubFilters == null)
            {
                return;
            }

            for (int i = 0; i < filterSource.SubFilters.Count; i++)
            {
                var destinationSubfilter = filterDestination.SubFilters.FirstOrDefault(x => x.FilterType == filterSource.SubFilters[i].FilterType);
                InternalSetFilterValues(document, layerID, filterSource.SubFilters[i], destinationSubfilter, cancellationToken, cacheOptionalData);
            }
        }

        private void InternalSetFilterProperties(IImageDocument document, uint layerID, IFilterDTO filterSource, IFilterDTO filterDestination, CancellationToken cancellationToken)
        {
            ((FilterDTO)filterDestination).SetIsHiddenFilter(filterSource.IsHidden);
            InternalSetMask(document, filterSource, filterDestination, cancellationToken);

            // Each property enqueues an operation only when the values differ.
            if (filterSource.Opacity != filterDestination.Opacity)
            {
                SetFilterOpacityBase(document, layerID, filterDestination.ID, filterSource.Opacity);
            }

            if (filterSource.BlendMode != filterDestination.BlendMode)
            {
                SetFilterBlendModeBase(document, layerID, filterDestination.ID, filterSource.BlendMode);
            }

            if (filterSource.LayerEnabled != filterDestination.LayerEnabled)
            {
                SetFilterEnabledBase(document, layerID, filterDestination.ID, filterSource.LayerEnabled == LayerEnabledEnum.Enable);
            }
        }

        private void InternalSetMask(IImageDocument document, IFilterDTO filterSource, IFilterDTO filterDestination, CancellationToken cancellationToken)
        {
            // Equal mask states mean nothing to copy. Otherwise the source mask is fetched from
            // the cache. If neither side has one, only the destination state is cleared. Otherwise
            // the mask is set, a null value clearing it, and the state becomes the source's, or
            // empty when no mask was found.
            if (filterDestination.MaskState.Equals(filterSource.MaskState))
            {
                return;
            }

            var mask = document.CacheManager.GetMaskFromResources(filterSource.MaskState, cancellationToken);
            if (mask == null && filterDestination.Mask == null)
            {
                ((FilterDTO)filterDestination).SetMaskStateFromHistory(Guid.Empty);
                return;
            }

            SetMaskBase(document, filterDestination, mask);
            Guid maskState = (mask == null) ? Guid.Empty : filterSource.MaskState;
            ((FilterDTO)filterDestination).SetMaskStateFromHistory(maskState);
        }

        private void InternalSetDevelopFilterValues(IImageDocument document, uint layerID, IFilterDTO filterSource, IFilterDTO filterDestination, CancellationToken cancellationToken)
        {
            // Both filters must be DEVELOP with sub-filters. Effects are flattened one level deep
            // and matched by parameter name alone, first match wins, and then the develop toggles
            // and colour profile are copied from the source.
            if (filterDestination == null)
            {
                return;
            }

            if (filterSource == null)
            {
                return;
            }

            if (filterSource.SubFilters == null || filterDestination.SubFilters == null)
            {
                return;
            }

            if (filterSource.FilterType != FilterType.DEVELOP || filterSource.FilterType != filterDestination.FilterType)
            {
                return;
            }

            InternalSetFilterProperties(document, layerID, filterSource, filterDestination, cancellationToken);

            List<IEffectDTO> listSourceEffects = new List<IEffectDTO>();

            filterSource.SubFilters.ForEachNullSafe(x => listSourceEffects.AddRange(x.Effects));

            List<IEffectDTO> listDestinationEffects = new List<IEffectDTO>();
            filterDestination.SubFilters.ForEachNullSafe(x => listDestinationEffects.AddRange(x.Effects));

            foreach (IEffectDTO effect in listSourceEffects)
            {
                IEffectDTO effectDest = listDestinationEffects.FirstOrDefault(x => x.ParamName == effect.ParamName);
                if (effectDest != null)
                {
                    InternalSetEffect(document, effect, effectDest, cancellationToken);
                }
            }

            var layer = document.Layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return;
            }

            SetDevelopParameters(document, layer, filterSource, filterDestination, cancellationToken);
        }

        /// <summary>Sets the effect.</summary>
        /// <param name="effectSource">The effect source.</param>
        /// <param name="effectDestination">The effect destination.</param>
        /// <param name="cancellationToken"></param>
        /// <param name="cacheOptionalData"></param>
        private void InternalSetEffect(IImageDocument document, IEffectDTO effectSource, IEffectDTO effectDestination, CancellationToken cancellationToken, bool cacheOptionalData = true)
        {
            // Nothing happens when neither effect reports a change. The optional-data info and
            // data are copied before the value. A null source OptionalData leaves the
            // destination's data untouched, because InternalSetParameterOptionalData returns
            // early.
            if (effectDestination == null || effectSource == null)
            {
                return;
            }

            bool isSecondEffectChanged = ((EffectDTO)effectSource).IsEffectChanged();
            bool isFirstEffectChanged = ((EffectDTO)effectDestination).IsEffectChanged();

            if (!isSecondEffectChanged && !isFirstEffectChanged)
            {
                return;
            }

            InternalSetParameterOptionalDataInfo(effectDestination, effectSource.OptionalDataInfo);
            InternalSetParameterOptionalData(document, effectDestination, effectSource.OptionalData, cancellationToken, cacheOptionalData);

            // A normalized source goes through the overload that translates Temperature/Tint to
            // the destination image's defaults.
            if (effectSource is NormalizedEffectDTO)
            {
                InternalSetEffectParameter(document, effectDestination, effectSource, false);
            }
            else
            {
                InternalSetEffectParameter(document, effectDestination, effectSource.Value, false);
            }
            effectDestination.ChangeState();
        }


        private IEffectDTO GetEffectDTO(IImageDocument document, IEffectDTO effectSource)
        {
            // Finds the live counterpart of a possibly detached effect, or returns null when its
            // filter is missing.
            var layerID = ((EffectDTO)effectSource).LayerID;
            var filterID = ((EffectDTO)effectSource).FilterID;
            var filterWithEffect = GetFilterByID(document, layerID, filterID);
            if (filterWithEffect == null)
            {
                return null;
            }

            return filterWithEffect.Effects.Find(y => y.ParamName == effectSource.ParamName && y.EffectName == effectSource.EffectName);
        }

        internal void SetDevelopParameterValue(IImageDocument document, ILayer layer, IFilterDTO developFilter, string paramName, double value)
        {
            IEffectDTO effectWithValue = null;

            // Takes the first sub-filter holding the parameter. An unknown name returns without
            // changing anything.
            foreach (IFilterDTO subFramework in developFilter.SubFilters)
            {
                effectWithValue = subFramework.Effects.FirstOrDefault(y => y.ParamName == paramName);

                if (effectWithValue != null)
                {
                    break;
                }
            }

            if (effectWithValue == null)
            {
                return;
            }

            // The three toggle parameters are also mirrored into the layer's DevelopParameters,
            // which SetDevelopParameters reads back.
            switch (paramName)
            {
                case "DefringeOn":
                    {
                        layer.DevelopParameters.Defringe = value;
                        break;
                    }
                case "AutoLensCorrectionOn":
                    {
                        layer.DevelopParameters.FixLensDistortion = value;
                        break;
                    }
                case "ChromaticAberrationOn":
                    {
                        layer.DevelopParameters.RemoveChromaticAberration = value;
                        break;
                    }
            }

            ((EffectDTO)effectWithValue).Value = value;
            // Sent with clearCache true.
            SetEffectParameter(document, ((IEffectMIPL)effectWithValue).FilterID, ((IEffectMIPL)effectWithValue).EffectID, paramName, (float)value, true);
        }

        /// <summary>Sets the effect parameter.</summary>
        /// <param name="effectDTO">The effect to set parameter to.</param>
        /// <param name="historyEffect"></param>
        /// <param name="clearCache"></param>
        private IEffectDTO InternalSetEffectParameter(IImageDocument document, IEffectDTO effectDTO, IEffectDTO historyEffect, bool clearCache = false)
        {
            // Normalization applies only when both effects are normalized and the target sits on
            // an image layer; otherwise the plain history value is used. A missing normalized
            // value is first computed against the target's default, then copied to the target and
            // denormalized into the value to set.
            NormalizedEffectDTO targetEffect = effectDTO as NormalizedEffectDTO;
            NormalizedEffectDTO sourceEffect = historyEffect as NormalizedEffectDTO;

            if (targetEffect == null || sourceEffect == null)
            {
                return InternalSetEffectParameter(document, effectDTO, historyEffect.Value, clearCache);
            }

            ILayer layer = GetLayer(document, targetEffect.LayerID);

            if (layer == null || layer.LayerType != LayerTypeEnum.Image)
            {
                return InternalSetEffectParameter(document, effectDTO, historyEffect.Value, clearCache);
            }

            double denormalizedValue = Double.NaN;

            if (Double.IsNaN(sourceEffect.NormalizedValue))
            {
                sourceEffect.NormalizedValue = EffectDTONormalizeValueHelper.NormalizeValue(sourceEffect, targetEffect.Default);
            }

            targetEffect.NormalizedValue = sourceEffect.NormalizedValue;
            denormalizedValue = EffectDTONormalizeValueHelper.DenormalizeValue(sourceEffect, targetEffect.Default);

            return InternalSetEffectParameter(document, targetEffect, denormalizedValue, clearCache);
        }

        private IEffectDTO InternalSetEffectParameter(IImageDocument document, IEffectDTO effectDTO, double value, bool clearCache = false)
        {
            ((EffectDTO)effectDTO).Value = value;
            IEffectMIPL effectDTOMIPL = (IEffectMIPL)effectDTO;
            SetEffectParameter(document, effectDTOMIPL.FilterID, effectDTOMIPL.EffectID, effectDTOMIPL.ParamName, effectDTOMIPL.GetValue(), clearCache);

            return effectDTO;
        }

        private IEffectDTO InternalSetParameterOptionalData(IImageDocument document, IEffectDTO effectDTO, object optionalData, CancellationToken cancellationToken, bool cacheOptionalData = true)
        {
            // Null optional data returns null and changes nothing.
            if (optionalData == null)
            {
                return null;
            }

            // With caching, the stored and sent data is the cached copy or path rather than the
            // caller's object.
            if (cacheOptionalData)
            {
                var cachedOptionalData = CacheOptionalData(document, effectDTO, optionalData, cancellationToken);
                ((EffectDTO)effectDTO).OptionalData = cachedOptionalData;
            }
            else
            {
                ((EffectDTO)effectDTO).OptionalData = optionalData;
            }

            IEffectMIPL effectDTOMIPL = (IEffectMIPL)effectDTO;
            SetParameterOptinalData(document, effectDTOMIPL.FilterID, effectDTOMIPL.EffectID, effectDTOMIPL.ParamName, effectDTOMIPL.OptionalData);

            return effectDTO;
        }

        private IEffectDTO InternalSetParameterOptionalDataInfo(IEffectDTO effectDTO, string optionalDataInfo)
        {
            effectDTO.OptionalDataInfo = optionalDataInfo;

            return effectDTO;
        }

        private bool CheckLayerEnabled(IImageDocument document, ILayer layer, int indexCurrentLayer)
        {
            // Because layer is typed ILayer, these calls use the protected ChangeLayerEnabled
            // overload, which queues an operation every time, even for DisableByUser where nothing
            // changes. Example: current at index 1, a DisableInHierarchy layer at index 0 returns
            // to Enable.
            int indexLayer = document.Layers.IndexOf(layer);
            switch (layer.LayerEnabled)
            {
                case LayerEnabledEnum.DisableByUser:
                    {
                        return ChangeLayerEnabled(document, layer, LayerEnabledEnum.DisableByUser);
                    }
                case LayerEnabledEnum.DisableInHierarchy:
                    {
                        if (indexCurrentLayer >= indexLayer)
                        {
                            return ChangeLayerEnabled(document, layer, LayerEnabledEnum.Enable);
                        }

                        break;
                    }
                case LayerEnabledEnum.Enable:
                    {
                        if (indexCurrentLayer < indexLayer)
                        {
                            return ChangeLayerEnabled(document, layer, LayerEnabledEnum.DisableInHierarchy);
                        }

                        break;
                    }
            }

            return false;
        }

        private void ResetFilterGroup(IImageDocument document, Layer layer, CancellationToken cancellationToken)
        {
            // A snapshot is used so the loop works from a fixed list of the layer's filters.
            foreach (var filter in layer.FiltersGroup.Filters.ToList())
            {
                ResetFilter(document, layer, filter as FilterDTO, cancellationToken);
            }

            layer.ChangeState();
        }

        private bool ChangeLayerEnabled(IImageDocument document, Layer layer, LayerEnabledEnum layerEnabled)
        {
            // Queues an operation only when the enabled/disabled boolean flips, for example Enable
            // to DisableInHierarchy. It still records the finer state and returns whether that
            // changed.
            var previewIsEnabled = LayerEnableEnumConverter.ConvertToBool(layer.LayerEnabled);
            var isEnabled = LayerEnableEnumConverter.ConvertToBool(layerEnabled);
            if (previewIsEnabled != isEnabled)
            {
                Enqueue(document, new SetLayerEnableOperation(layer.ID, isEnabled));
            }

            if (layer.LayerEnabled != layerEnabled)
            {
                layer.LayerEnabled = layerEnabled;
                return true;
            }
            else
            {
                return false;
            }
        }

        private object CacheOptionalData(IImageDocument document, IEffectDTO effect, object optionalData, CancellationToken cancellationToken)
        {
            // NamedString data is copied into the cache and, when a path results, a 200x200
            // preview is loaded and registered under the filter id; the cached path is returned.
            // Image data returns its cached path. Any other type is copied by CopyOptionalData.
            switch (effect.OptionalDataType)
            {
                case OptionalDataTypes.NamedString:
                    {
                        var lutCompletePath = document.CacheManager.AddImageFileToCache(optionalData as string, false);
                        if (!string.IsNullOrEmpty(lutCompletePath))
                        {
                            var lutPreview = LoadingPreview(lutCompletePath, cancellationToken);
                            if (lutPreview != null)
                            {
                                document.CacheManager.AddPreviewToFiltersPreviewCollection((effect as IEffectMIPL).FilterID, lutCompletePath, optionalData as string, lutPreview);
                            }
                        }
                        return lutCompletePath;
                    }
                case OptionalDataTypes.Image:
                    {
                        var texturePath = document.CacheManager.AddImageFileToCache(optionalData as string, false);
                        return texturePath;
                    }
                default:
                    {
                        return CopyOptionalData.Copy(optionalData, effect.OptionalDataType);
                    }
            }
        }

        protected virtual BitmapSource LoadingPreview(string imagePath, CancellationToken cancellationToken)
        {
            Size previewSize = new Size(200, 200);
            // The loader is resolved from the container on each call, and cancellation is checked
            // before loading.
            var previewLoader = IOContainer.Instance.Resolve<IPreviewLoader>();
            cancellationToken.ThrowIfCancellationRequested();
            return previewLoader.GetPreview(imagePath, previewSize).GetData();
        }

        /// <summary>
        ///     Create the effect in MIPL
        /// </summary>
        /// <param name="filterID"></param>
        /// <param name="effectID"></param>
        /// <param name="effectIdentifier"></param>
        /// <param name="parameters"></param>
        private void CreateEffectInMipl(IImageDocument document, IMiplImage image, uint filterID, uint effectID, string effectIdentifier, IEnumerable<EffectDTO> parameters)
        {
            // Goes through Enqueue, so it is batched when a batch is open.
            Enqueue(document, new AddEffectOperation(image, filterID, effectID, effectIdentifier, parameters));
        }

        private void SetFillMaskWith(IImageDocument document, uint filterID, float value)
        {
            // Queues a mask for the filter with the given fill value.
            Enqueue(document, new CreateMaskWithSizeOperation(filterID, value));
        }

        private void SetEffectParameterForDodgeBurn(IImageDocument document, uint layerID, uint filterID, uint effectID, string parameterName, float newValue)
        {
            // Sent to the zoom processor only, with a zoom render; an unknown layer does nothing.
            if (document.Layers.Find(x => x.ID == layerID) == null)
            {
                return;
            }

            EnqueueOperationOnlyForZoom(document, new SetEffectParameterOperation(filterID, effectID, parameterName, newValue, false), true);
        }

        private void SetEffectParameter(IImageDocument document, uint filterID, uint effectID, string parameterName, float newValue, bool clearCache = false)
        {
            // Goes to all main processors, batched when a batch is open.
            Enqueue(document, new SetEffectParameterOperation(filterID, effectID, parameterName, newValue, clearCache));
        }

        private void SetPreviewEffectParameter(IImageDocument document, uint filterID, uint effectID, string parameterName, float newValue)
        {
            // Goes to the low-resolution processor with a low render.
            EnqueuePreview(document, new SetEffectParameterOperation(filterID, effectID, parameterName, newValue, false), true);
        }

        private void SetPreviewEffectParameterWithoutLowRes(IImageDocument document, uint filterID, uint effectID, string parameterName, float newValue)
        {
            // Goes only to the zoom processor, skipping the low-resolution pass.
            EnqueueOperationOnlyForZoom(document, new SetEffectParameterOperation(filterID, effectID, parameterName, newValue, false), true);
        }

        private void SetParameterOptinalData(IImageDocument document, uint filterID, uint effectID, string parameterName, object optionalData)
        {
            // Goes to all main processors through Enqueue.
            Enqueue(document, new SetOptionalDataParameterOperation(filterID, effectID, parameterName, optionalData));
        }

        private void SetPreviewParameterOptinalData(IImageDocument document, uint filterID, uint effectID, string parameterName, object optionalData)
        {
            // Goes to the low-resolution processor with a low render.
            EnqueuePreview(document, new SetOptionalDataParameterOperation(filterID, effectID, parameterName, optionalData), true);
        }

        private void ResetFilterData(IImageDocument document, FilterDTO filter)
        {
            // After the model reset, the reset blend mode and opacity are sent before the
            // filter-reset operation.
            filter.Reset();
            Enqueue(document, new SetBlendModeOperation(filter.ID, filter.BlendMode));
            Enqueue(document, new SetLayerOpacityOperation(filter.ID, filter.Opacity));
            Enqueue(document, new ResetFilterOperation(filter.ID));
        }

        private void ResetSubFilters(IImageDocument document, IReadOnlyCollection<IFilterDTO> subFilterList)
        {
            if (subFilterList == null)
            {
                return;
            }

            // Depth-first, resetting children before their parent. Masks of DodgeBurnBlackLayer
            // filters are cleared as well.
            subFilterList.ForEachNullSafe(filter =>
            {
                ResetSubFilters(document, filter.SubFilters);
                ResetFilterData(document, filter as FilterDTO);
                if (filter.FilterType == FilterType.DodgeBurnBlackLayer)
                {
                    Enqueue(document, new SetMaskOperation(filter.ID, null));
                }
            });
        }

        private IFilterDTO GetLensCorrection(IImageDocument document, Layer layer, CancellationToken cancellationToken, bool isCreate = false)
        {
            if (layer == null)
            {
                return null;
            }

            // Returns an existing lens correction. Otherwise one is created at index 0 only when
            // isCreate is set; else null.
            IFilterDTO foundLense = layer.FiltersGroup.Filters.FirstOrDefault(x => x.FilterType == FilterType.LensCorrection);
            if (foundLense != null)
            {
                return foundLense;
            }

            var filterInfo = _filtersInfo.GetAdjustmentLayerInfo(FilterType.LensCorrection);
            if (filterInfo == null)
            {
                return null;
            }

            if (isCreate)
            {
                return AddFilter(document, layer, filterInfo, null, cancellationToken, true);
            }

            return null;
        }

        private IFilterDTO GetSunLightRays(Layer layer)
        {
            if (layer == null)
            {
                return null;
            }

            // Returns null for a null layer; otherwise the first top-level SunLightRaysEffect
            // filter.
            return layer.FiltersGroup.Filters.FirstOrDefault(x => x.FilterType == FilterType.SunLightRaysEffect);
        }

        private IFilterDTO AddFilter(IImageDocument document, ILayer layer, AdjustmentLayerInfo filterInfo, IFilterDTO historyFilter, CancellationToken cancellationToken, bool isFirstChild, bool isHidden = false)
        {
            // Like AddFilterBase, but with no check for an existing DEVELOP filter, and it applies
            // develop parameters after insertion.
            if (filterInfo == null)
            {
                return null;
            }

            FilterType filterType = filterInfo.Identifier.ToFilterType();
            List<IEffectDTO> sourceEffects = filterInfo.GetEffects(layer.LayerType, layer.IsRaw);
            var name = filterInfo.Name;
            if (layer.IsRaw && !string.IsNullOrEmpty(filterInfo.NameRaw))
            {
                name = filterInfo.NameRaw;
            }
            var nameOriginal = filterInfo.NameOriginal;
            if (layer.IsRaw && !string.IsNullOrEmpty(filterInfo.NameRawOriginal))
            {
                nameOriginal = filterInfo.NameRawOriginal;
            }
            FilterDTO newFilter = CreateNewFilterBase(document, layer, layer.ID, name, nameOriginal,
                filterType, filterInfo.Order, sourceEffects, filterInfo.EffectsGroups, filterInfo.Child, historyFilter, isFirstChild, isHidden);

            if (isFirstChild)
            {
                layer.FiltersGroup.Insert(0, newFilter);
            }
            else
            {
                layer.FiltersGroup.Add(newFilter);
            }

            SetDevelopParameters(document, layer, historyFilter, newFilter, cancellationToken);

            ((Layer)layer).ChangeState();
            return newFilter;
        }

        private void SetDevelopParameters(IImageDocument document, ILayer layer, IFilterDTO filterSource, IFilterDTO filterDest, CancellationToken cancellationToken)
        {
            // Applies only to DEVELOP. It pushes the layer's three develop toggles, then sets the
            // colour profile: the camera default when there is no source, otherwise the source's
            // profile. imageInfo is read only for image layers.
            if (filterDest.FilterType != FilterType.DEVELOP)
            {
                return;
            }

            SetDevelopParameterValue(document, layer, filterDest, "AutoLensCorrectionOn", layer.DevelopParameters.FixLensDistortion);
            SetDevelopParameterValue(document, layer, filterDest, "ChromaticAberrationOn", layer.DevelopParameters.RemoveChromaticAberration);
            SetDevelopParameterValue(document, layer, filterDest, "DefringeOn", layer.DevelopParameters.Defringe);

            var dcpEffect = GetDcpEffect(filterDest, layer.IsRaw);

            var imageInfo = layer.LayerType != LayerTypeEnum.Image ? null : document.ImageStorage.GetImageInfo(layer, cancellationToken);

            if (filterSource == null)
            {
                SetDefaultDcp(document, dcpEffect, cancellationToken, imageInfo);
            }
            else
            {
                var dcpEffectSrc = GetDcpEffect(filterSource, layer.IsRaw);

                SetDcp(document, dcpEffect, dcpEffectSrc, cancellationToken);
            }
        }

        private void SetDcp(IImageDocument document, IEffectDTO dcpEffect, IEffectDTO dcpEffectSrc, CancellationToken cancellationToken)
        {
            // Requires a valid initial image load state and a raw "Texture" profile effect.
            if (!document.ImageStorage.ImageState.GetImageLoadState().IsValidInitialState)
            {
                return;
            }

            if (dcpEffect == null || dcpEffect.ParamName != "Texture")
            {
                return;
            }

            SetParameterOptionalDataBase(document, dcpEffect, dcpEffectSrc.OptionalData, cancellationToken);
            SetParameterOptionalDataInfoBase(document, dcpEffect, dcpEffectSrc.OptionalDataInfo);
        }

        private void SetDefaultDcp(IImageDocument document, IEffectDTO dcpEffect, CancellationToken cancellationToken, ImageInfo imageInfo = null)
        {
            // Also needs image info, which is only available for image layers; the profile is
            // chosen by camera name and model.
            if (!document.ImageStorage.ImageState.GetImageLoadState().IsValidInitialState)
            {
                return;
            }

            if (dcpEffect == null || imageInfo == null || dcpEffect.ParamName != "Texture")
            {
                return;
            }

            var cameraName = imageInfo.CameraName;
            var cameraModel = imageInfo.CameraModel;

            string defaultProfile = DcpFilesCollection.GetDefaultProfile(cameraName, cameraModel);

            SetParameterOptionalDataBase(document, dcpEffect, defaultProfile, cancellationToken);
            SetParameterOptionalDataInfoBase(document, dcpEffect, defaultProfile);
        }

        protected IEffectDTO GetDcpEffectBase(IFiltersGroupDTO filtersGroup, bool isRaw)
        {
            // Non-raw layers return null. The DEVELOP filter is searched among top-level filters
            // and their direct children.
            if (!isRaw)
            {
                return null;
            }

            var filter = GetAllFiltersWithSubfilters(filtersGroup).FirstOrDefault(filter => filter.FilterType == FilterType.DEVELOP);

            if (filter == null)
            {
                return null;
            }

            return GetDcpEffect(filter, isRaw);
        }

        private IEffectDTO GetDcpEffect(IFilterDTO filter, bool isRaw)
        {
            // Searches the filter's own effects and those of its direct sub-filters for the
            // "Texture" parameter.
            if (!isRaw || filter == null || (filter.FilterType != FilterType.DEVELOP && filter.FilterType != FilterType.DevelopAdjustmentSubLayer))
            {
                return null;
            }

            return GetAllEffectsWithSublayers(filter).FirstOrDefault(effect => effect.ParamName == "Texture");
        }

        private List<IFilterDTO> GetAllFiltersWithSubfilters(IFiltersGroupDTO filtersGroup)
        {
            // Collects one level of sub-filters, not deeper.
            List<IFilterDTO> allFilters = new List<IFilterDTO>(filtersGroup.Filters);
            filtersGroup.Filters.ToList().ForEachNullSafe(filter => allFilters.AddRange(filter.SubFilters ?? new ExtendedReadOnlyCollection<IFilterDTO>()));
            return allFilters;
        }

        private List<IEffectDTO> GetAllEffectsWithSublayers(IFilterDTO filter)
        {
            // Gathers the filter's own effects plus those of its direct sub-filters only.
            List<IEffectDTO> allEffects = new List<IEffectDTO>(filter.Effects);
            filter.SubFilters?.ForEachNullSafe(sublayer =>
            {
                allEffects.AddRange(sublayer.Effects);
            });

            return allEffects;
        }

        private IExtendedReadOnlyCollection<IFilterDTO> CreateSubFilters(IImageDocument document, ILayer layer, uint parentID, IExtendedReadOnlyCollection<IFilterDTO> subFilters, IExtendedReadOnlyCollection<IFilterDTO> historySubFilter)
        {
            // History sub-filters take the place of the source list when present. Each is
            // recreated with itself as the history filter, so ids and names are kept.
            var sourceFilters = subFilters;
            if (historySubFilter != null)
            {
                sourceFilters = historySubFilter;
            }

            if (sourceFilters == null)
            {
                return null;
            }

            List<IFilterDTO> finalFilters = new List<IFilterDTO>();
            for (int i = 0; i < sourceFilters.Count; i++)
            {
                var subFilter = sourceFilters[i];

                IFilterDTO historyFilter = null;
                var name = subFilter.Name;
                if (historySubFilter != null)
                {
                    historyFilter = historySubFilter[i];
                    name = historySubFilter[i].Name;
                }
                var nameOriginal = subFilter.NameOriginal;
                if (historySubFilter != null)
                {
                    historyFilter = historySubFilter[i];
                    nameOriginal = historySubFilter[i].NameOriginal;
                }
                finalFilters.Add(CreateNewFilterBase(document, layer, parentID, name, nameOriginal, subFilter.FilterType,
                    subFilter.OrderNumber, subFilter.Effects.ToList(), subFilter.EffectsGroups, subFilter.SubFilters, historyFilter));
            }

            return finalFilters.ToExtendedReadOnly();
        }

        private IFilterDTO CheckDevelopAdjustmentLayer(FilterType filterType, ILayer layer)
        {
            // An existing DEVELOP filter is unhidden and returned instead of creating a second
            // one.
            if (filterType != FilterType.DEVELOP)
            {
                return null;
            }

            var developAdjustment = layer.FiltersGroup.Filters.FirstOrDefault(filter => filter.FilterType == FilterType.DEVELOP);
            if (developAdjustment == null)
            {
                return null;
            }

            ((FilterDTO)developAdjustment).SetIsHiddenFilter(false);
            ((FilterDTO)developAdjustment).ChangeState();
            ((Layer)layer).ChangeState();

            return developAdjustment;
        }

        private void RemoveFilterFromLayer(IImageDocument document, ILayer layer, IFilterDTO filter, CancellationToken cancellationToken)
        {
            // && binds tighter than ||, so any filter on an adjustment layer is removed. On other
            // layers, the DEVELOP and develop sub-layer types are hidden and reset instead. States
            // are marked from the removed index onward, or from 0 when the filter is kept.
            bool needRemove = filter.FilterType != FilterType.DEVELOP && filter.FilterType != FilterType.DevelopAdjustmentSubLayer &&
                              filter.FilterType != FilterType.RawDevelopAdjustmentSubLayer || layer.LayerType == LayerTypeEnum.Adjustment;

            int beginingChangeStatesPos = 0;

            if (needRemove)
            {
                Enqueue(document, new RemoveFilterOperation(filter.ID));
                beginingChangeStatesPos = layer.FiltersGroup.Filters.IndexOf(filter);
                layer.FiltersGroup.Remove(filter);
            }
            else
            {
                FilterDTO filterDTO = (FilterDTO)filter;
                filterDTO.SetIsHiddenFilter(true);
                ResetFilter(document, layer, filterDTO, cancellationToken);
            }

            (layer as Layer)?.ChangeState();
            ChangeFiltersStateAfterPos(layer, beginingChangeStatesPos);
        }

        private bool IsFilterCanAddInFirstPosition(FilterType filterType)
        {
            // Only DEVELOP is placed at index 0.
            switch (filterType)
            {
                case FilterType.DEVELOP:
                    {
                        return true;
                    }
                default:
                    {
                        return false;
                    }
            }
        }

        private IExtendedReadOnlyCollection<IFilterDTO> CreateSubFilters(IImageDocument document, ILayer layer, uint parentID, List<AdjustmentLayerInfo> subFilters, IExtendedReadOnlyCollection<IFilterDTO> historySubFilter)
        {
            if (subFilters == null)
            {
                return null;
            }

            List<IFilterDTO> finalFilters = new List<IFilterDTO>();
            // When history sub-filters are given, each index must exist in them. Raw names are
            // used when the layer is raw.
            for (int i = 0; i < subFilters.Count; i++)
            {
                var subFilter = subFilters[i];

                IFilterDTO historyFilter = null;
                if (historySubFilter != null)
                {
                    historyFilter = historySubFilter[i];
                }

                var name = subFilter.Name;
                if (layer.IsRaw && !string.IsNullOrEmpty(subFilter.NameRaw))
                {
                    name = subFilter.NameRaw;
                }
                var nameOriginal = subFilter.NameOriginal;
                if (layer.IsRaw && !string.IsNullOrEmpty(subFilter.NameRawOriginal))
                {
                    nameOriginal = subFilter.NameRawOriginal;
                }
                var effects = subFilter.GetEffects(layer.LayerType, layer.IsRaw);
                finalFilters.Add(CreateNewFilterBase(document, layer, parentID, name, nameOriginal, subFilter.FilterType,
                     subFilter.Order, effects.ToList(), subFilter.EffectsGroups, subFilter.Child, historyFilter));
            }

            return finalFilters.ToExtendedReadOnly();
        }

        private void Init()
        {
            // Runs from the constructor; the helper must exist before any render setting is built.
            _countBatchUpdateMode = 0;
            _layersSettingsHelper = new LayersSettingsHelper();
        }

        protected IFilterDTO GetFilterByID(IImageDocument document, uint layerID, uint filterID)
        {
            // Checks top-level filters first, then searches depth-first. Null when the layer list
            // or layer is missing.
            var layer = document.Layers?.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return null;
            }

            var result = layer.FiltersGroup.Filters.ToList().Find(x => x.ID == filterID);
            if (result != null)
            {
                return result;
            }

            return GetFilterByID(filterID, layer.FiltersGroup.Filters.ToExtendedReadOnly());
        }

        /// <summary>
        /// Pre-order depth-first search; a null sub-filter list ends that branch.
        /// </summary>
        private IFilterDTO GetFilterByID(uint filterID, IExtendedReadOnlyCollection<IFilterDTO> filtersList)
        {
            if (filtersList == null)
            {
                return null;
            }

            for (int i = 0; i < filtersList.Count; i++)
            {
                if (filtersList[i].ID == filterID)
                {
                    return filtersList[i];
                }
                IFilterDTO filter = GetFilterByID(filterID, filtersList[i].SubFilters);
                if (filter != null)
                {
                    return filter;
                }
            }
            return null;
        }

        private void ChangeStatesIfFilterChanged(IImageDocument document, uint layerID, uint filterID)
        {
            // An unknown layer is ignored.
            var layer = document.Layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return;
            }

            ChangeStatesIfFilterChanged(layer, filterID);
        }

        private void ChangeStatesIfFilterChanged(ILayer layer, uint filterID)
        {
            (layer as Layer).ChangeState();

            var filter = layer.FiltersGroup.Filters.ToList().Find(x => x.ID == filterID);
            if (filter != null)
            {
                (filter as FilterDTO).ChangeState();
                return;
            }

            GetChangeStateFilterByID(filterID, layer.FiltersGroup.Filters.ToExtendedReadOnly());
        }

        private IFilterDTO GetChangeStateFilterByID(uint filterID, IExtendedReadOnlyCollection<IFilterDTO> filtersList)
        {
            if (filtersList == null)
            {
                return null;
            }

            for (int i = 0; i < filtersList.Count; i++)
            {
                if (filtersList[i].ID == filterID)
                {
                    (filtersList[i] as FilterDTO)?.ChangeState();
                    return filtersList[i];
                }

                IFilterDTO internalFilter = GetChangeStateFilterByID(filterID, filtersList[i].SubFilters);
                if (internalFilter != null)
                {
                    (filtersList[i] as FilterDTO)?.ChangeState();
                    return internalFilter;
                }
            }

            return null;
        }

        private void ChangeLayersStateAfterPos(IImageDocument document, int layerPos)
        {
            // Marks the layer at layerPos and all layers above it.
            for (int i = layerPos; i < document.Layers.Count; i++)
            {
                ((Layer)document.Layers[i]).ChangeState();
            }
        }

        private void ChangeLayersStateRange(IImageDocument document, int oldPos, int newPos)
        {
            // Half-open range: with old 1 and new 3, indices 1 and 2 are marked.
            int start = oldPos;
            int end = newPos;

            if (start > end)
            {
                start = newPos;
                end = oldPos;
            }

            for (int i = start; i < end; i++)
            {
                ((Layer)document.Layers[i]).ChangeState();
            }
        }

        private void ChangeFiltersStateAfterPos(ILayer layer, int filterPos)
        {
            // A negative position, for example from IndexOf missing a filter, marks nothing.
            if (filterPos < 0)
            {
                return;
            }

            for (int i = filterPos; i < layer.FiltersGroup.Filters.Count; i++)
            {
                ((FilterDTO)layer.FiltersGroup.Filters[i]).ChangeState();
            }
        }

        private void ChangeFiltersStateRange(ILayer layer, int oldPos, int newPos)
        {
            int start = oldPos;
            int end = newPos;

            if (start > end)
            {
                start = newPos;
                end = oldPos;
            }

            for (int i = start; i < end; i++)
            {
                ((FilterDTO)layer.FiltersGroup.Filters[i]).ChangeState();
            }
        }

        private int GetPosPreviosLayer(IImageDocument document, Layer layer)
        {
            // Returns the index below the layer, clamped at 0; a null layer gives 0.
            if (layer == null)
            {
                return 0;
            }

            int index = document.Layers.IndexOf(layer);
            if (index > 0)
            {
                return index - 1;
            }

            return 0;
        }

        private void RaiseLayerPreviewOperationRequested(IImageDocument document, ProcessingOperation operation, bool doRender = true)
        {
            // Thin wrappers that forward to the enqueue and batch methods below.
            EnqueuePreviewLayerOperation(document, operation, doRender);
        }

        private void RaiseLayerOperationRequested(IImageDocument document, ProcessingOperation operation) =>
            EnqueueLayerOperation(document, operation);

        private void RaiseLayerBatchOperationRequested(IImageDocument document, IEnumerable<ProcessingOperation> operations) =>
            BatchLayerOperationRequested(document, operations);

        private void RaiseLayerLowBatchOperationRequested(IImageDocument document, IEnumerable<ProcessingOperation> operations) =>
            BatchLayerLowOperationRequested(document, operations);

        private Task<IRenderResult[]> RaiseLayerBatchOperationRequestedWaitRender(IImageDocument document, IEnumerable<ProcessingOperation> operations, CancellationToken cancellationToken) =>
            LayerOperationsWaitRenderAsync(document, operations, cancellationToken);

        private void EnqueuePreview(IImageDocument document, ProcessingOperation operation, bool doRender = true)
        {
            RaiseLayerPreviewOperationRequested(document, operation, doRender);
        }

        private void Enqueue(IImageDocument document, ProcessingOperation operation)
        {
            // Inside a batch the operation waits in the queue; otherwise it goes to all main
            // processors with a fit-to-screen render and, if allowed, a zoom render.
            if (_countBatchUpdateMode > 0)
            {
                _batchUpdateQueue.Enqueue(operation);
            }
            else
            {
                RaiseLayerOperationRequested(document, operation);
            }
        }

        private void EnqueueWithoutRender(IImageDocument document, ProcessingOperation operation)
        {
            // Batched operations are still rendered when the batch is sent; outside a batch, no
            // render is requested.
            if (_countBatchUpdateMode > 0)
            {
                _batchUpdateQueue.Enqueue(operation);
            }
            else
            {
                EnqueueLayerOperation(document, operation, false);
            }
        }

        private void EnqueuePreviewLayerOperation(IImageDocument document, ProcessingOperation operation, bool doRender = true)
        {
            // Renders at low resolution only when doRender is set.
            document.ProcessingManager.EnqueueOperationLow(operation);
            if (doRender)
            {
                RenderSetting renderSettingForLow = _layersSettingsHelper.CreateRenderSettingForLow(document.ImageStorage.ImageState);
                document.ProcessingManager.AddRenderOperationLowAsync(renderSettingForLow);
            }
        }

        private Task<T> EnqueueOperationForMainWithoutRenderAsync<T>(IImageDocument document, ProcessingOperationWaitable<T> operation, bool doRender = true)
        {
            // Main processor only; no render is scheduled.
            return document.ProcessingManager.EnqueueOperationMainAsync(operation);
        }

        private void EnqueueOperationForMainWithoutRender(IImageDocument document, ProcessingOperation operation, bool doRender = true)
        {
            document.ProcessingManager.EnqueueOperationMain(operation);
        }

        private Task<T> EnqueueOperationCloneAndStampAsync<T>(IImageDocument document, ProcessingOperationWaitable<T> operation)
        {
            return document.ProcessingManager.EnqueueOperationCloneAndStampAsync(operation);
        }

        private void EnqueueOperationCloneAndStamp(IImageDocument document, ProcessingOperation operation)
        {
            document.ProcessingManager.EnqueueOperationCloneAndStamp(operation);
        }

        private void EnqueueOperationForErase(IImageDocument document, ProcessingOperation operation, bool doRender = true)
        {
            document.ProcessingManager.EnqueueOperationErase(operation);
        }

        private async Task<IRenderResult> CopyProcessorAndRenderAsync(IImageDocument document, IProcessingExtended processingZoom)
        {
            // Each processor gets its own copy of the zoom processor. The copies are awaited one
            // after another, fit-to-screen, main, then low, before the fit-to-screen render with
            // RenderOriginal.
            SetMiplProcessorOperation op = new SetMiplProcessorOperation(processingZoom.CopyMiplImageProcessor());
            await document.ProcessingManager.EnqueueOperationFitToScreenAsync(op);

            op = new SetMiplProcessorOperation(processingZoom.CopyMiplImageProcessor());
            await document.ProcessingManager.EnqueueOperationMainAsync(op);

            op = new SetMiplProcessorOperation(processingZoom.CopyMiplImageProcessor());
            await document.ProcessingManager.EnqueueOperationLowAsync(op);

            var renderSetting = _layersSettingsHelper.CreateRenderSettingForFitToScreen(document.ImageStorage.ImageState, ProcessingRenderEnum.RenderOriginal, document.ImageStorage.ImageState.GetImageSize(), true);
            return await document.ProcessingManager.AddRenderOperationFitToScreenAsync(renderSetting);
        }
        

        private void EnqueueOperationOnlyForZoom(IImageDocument document, ProcessingOperation operation, bool doRender = true)
        {
            // The zoom task is not awaited. The zoom render runs only when doRender is set and the
            // helper allows zoom processing.
            document.ProcessingManager.EnqueueOperationZoomAsync(operation);
            if (!doRender)
            {
                return;
            }

            RenderSetting renderSettingForZoom = _layersSettingsHelper.CreateRenderSettingForZoom(document.ImageStorage.ImageState, true);
            if (_layersSettingsHelper.IsCanProcessingZoom(document.ImageStorage.ImageState))
            {
                document.ProcessingManager.AddRenderOperationZoomAsync(renderSettingForZoom, false);
            }
        }

        private void EnqueueLayerOperation(IImageDocument document, ProcessingOperation operation, bool doRender = true)
        {
            // Sends to all main processors and, unless doRender is false, adds the fit-to-screen
            // and zoom renders.
            document.ProcessingManager.EnqueueOperationAllMain(operation);

            if (!doRender)
            {
                return;
            }

            AddRenderFitToScreenZoom(document);
        }

        public void BatchLayerOperationRequested(IImageDocument document, IEnumerable<ProcessingOperation> operations)
        {
            // Renders with RenderOriginal after queuing the batch.
            document?.ProcessingManager.EnqueueOperationsAllMain(operations);
            AddRenderFitToScreenZoom(document);
        }

        public void BatchLayerLowOperationRequested(IImageDocument document, IEnumerable<ProcessingOperation> operations)
        {
            // Sends the batch to the low-resolution processor and always adds a low render.
            document.ProcessingManager.EnqueueOperationsLow(operations);
            RenderSetting renderSetting = _layersSettingsHelper.CreateRenderSettingForLow(document.ImageStorage.ImageState);
            document.ProcessingManager.AddRenderOperationLowAsync(renderSetting);
        }

        public Task<IRenderResult[]> LayerOperationsWaitRenderAsync(IImageDocument document, IEnumerable<ProcessingOperation> operations, CancellationToken cancellationToken)
        {
            document.ProcessingManager.EnqueueOperationsAllMain(operations);

            // Uses NoSpecialFlag and passes false as the boolean arguments, unlike
            // AddRenderFitToScreenZoom, which passes true.
            var renderSettingFitToScreen = _layersSettingsHelper.CreateRenderSettingForFitToScreen(document.ImageStorage.ImageState, ProcessingRenderEnum.NoSpecialFlag, document.ImageStorage.ImageState.GetImageSize(), false);
            var renderSettingZoom = _layersSettingsHelper.CreateRenderSettingForZoom(document.ImageStorage.ImageState, false);
            return AddRenderLayerOperationWait(document, renderSettingFitToScreen, renderSettingZoom, cancellationToken);
        }

        protected void AddRenderFitToScreenZoom(IImageDocument document)
        {
            // Renders with the RenderOriginal flag.
            RenderSetting renderSettingFitToScreen = _layersSettingsHelper.CreateRenderSettingForFitToScreen(document.ImageStorage.ImageState, ProcessingRenderEnum.RenderOriginal, document.ImageStorage.ImageState.GetImageSize(), true);
            RenderSetting renderSettingZoom = _layersSettingsHelper.CreateRenderSettingForZoom(document.ImageStorage.ImageState, true);

            AddRenderLayerOperation(document, renderSettingFitToScreen, renderSettingZoom);
        }

        protected void AddRenderFitToScreenZoom(IImageDocument document, ProcessingRenderEnum renderEnum)
        {
            // The same as the overload above, with the caller's render flag.
            RenderSetting renderSettingFitToScreen = _layersSettingsHelper.CreateRenderSettingForFitToScreen(document.ImageStorage.ImageState, renderEnum, document.ImageStorage.ImageState.GetImageSize(), true);
            RenderSetting renderSettingZoom = _layersSettingsHelper.CreateRenderSettingForZoom(document.ImageStorage.ImageState, true);

            AddRenderLayerOperation(document, renderSettingFitToScreen, renderSettingZoom);
        }

        private Task<IRenderResult> AddRenderLayerOperation(IImageDocument document, RenderSetting fitToScreenSetting, RenderSetting zoomSetting)
        {
            // Returns the zoom task when zoom processing is allowed, otherwise the fit-to-screen
            // task.
            var renderOperation = document.ProcessingManager.AddRenderOperationFitToScreenAsync(fitToScreenSetting);
            if (_layersSettingsHelper.IsCanProcessingZoom(document.ImageStorage.ImageState))
            {
                renderOperation = document.ProcessingManager.AddRenderOperationZoomAsync(zoomSetting, false);
            }

            return renderOperation;
        }

        private Task<IRenderResult[]> AddRenderLayerOperationWait(IImageDocument document, RenderSetting fitToScreenSetting, RenderSetting zoomSetting, CancellationToken cancellationToken)
        {
            // The result array holds the fit-to-screen result first, then the zoom result when
            // zoom is allowed.
            List<Task<IRenderResult>> renderResults = new List<Task<IRenderResult>>();
            renderResults.Add(document.ProcessingManager.AddRenderOperationFitToScreenAsync(fitToScreenSetting));
            if (_layersSettingsHelper.IsCanProcessingZoom(document.ImageStorage.ImageState))
            {
                renderResults.Add(document.ProcessingManager.AddRenderOperationZoomAsync(zoomSetting, true));
            }

            return Task.WhenAll(renderResults.ToArray());
        }        

        public void SetShowColdPixelsBase(IImageDocument document, bool show)
        {
            // Sent through Enqueue with a render.
            Enqueue(document, new SetShowColdPixelsOperation(show));
        }

        public void SetShowHotPixelsBase(IImageDocument document, bool show)
        {
            // Sent through Enqueue with a render.
            Enqueue(document, new SetShowHotPixelsOperation(show));
        }

        public void SetOverlayPixelsTypeBase(IImageDocument document, OverlayPixelsTypeEnum pixelsType)
        {
            // Sent through Enqueue with a render.
            Enqueue(document, new SetOverlayPixelsTypeOperation(pixelsType));
        }

        private bool IsSharpeningFilter(IImageDocument document, uint filterID)
        {
            // CurrentLayer must be set; an unknown filter returns false.
            var filter = GetFilterByID(document, document.CurrentLayer.ID, filterID);
            if (filter == null)
            {
                return false;
            }

            return filter.FilterType == FilterType.Sharpening;
        }

        protected IList<IFilterDTO> ResetFiltersOnImageLoadStateChanged(IImageDocument document, ImageInfo imageInfo, CancellationToken cancellationToken)
        {
            // For every layer, each filter tree is walked: raw temperature and tint defaults are
            // recomputed and default colour profiles are set. One context operation then maps each
            // layer id to its image source, without a render. Duplicate layer ids would make
            // Dictionary.Add throw.
            var updatedFilters = new List<IFilterDTO>();
            var temperatureTintData = document.Original.GetTemperatureTintForImage();
            var imageSources = new Dictionary<uint, IMiplImage>();

            for (int i = 0; i < document.Layers.Count; i++)
            {
                var layer = document.Layers[i];
                imageSources.Add(layer.ID, layer.ImageSource);
                for (int j = 0; j < layer.FiltersGroup.Filters.Count; j++)
                {
                    var filter = layer.FiltersGroup.Filters[j];
                    SetEffectContext(document, layer, filter, temperatureTintData, updatedFilters.Add, imageInfo, cancellationToken);
                }
            }

            EnqueueWithoutRender(document, new SetEffectContextOperation(imageSources));

            return updatedFilters;
        }

        private void SetEffectContext(IImageDocument document, ILayer layer, IFilterDTO filter, TemperatureTintData data, Action<IFilterDTO> update, ImageInfo imageInfo, CancellationToken cancellationToken, IFilterDTO parent = null)
        {
            // Children are visited before their parent. For a develop sub-layer, the parent is
            // reported, which is null when the sub-layer is top-level.
            if (filter.SubFilters != null)
            {
                for (int internalCounter = 0; internalCounter < filter.SubFilters.Count; internalCounter++)
                {
                    SetEffectContext(document, layer, filter.SubFilters[internalCounter], data, update, imageInfo, cancellationToken, filter);
                }
            }

            if (filter.FilterType == FilterType.DevelopAdjustmentSubLayer)
            {
                if (layer.IsRaw)
                {
                    ResetTemperateureTintForFilter(document, layer, filter, data);
                }
                var dcpEffect = GetDcpEffect(filter, layer.IsRaw);
                SetDefaultDcp(document, dcpEffect, cancellationToken, imageInfo);
                update(parent);
            }
            if (filter.FilterType == FilterType.ColorTemperature)
            {
                if (layer.IsRaw)
                {
                    ResetTemperateureTintForFilter(document, layer, filter, data);
                }
                update(filter);
            }
        }

        private void ResetTemperateureTintForFilter(IImageDocument document, ILayer layer, IFilterDTO filter, TemperatureTintData data)
        {
            // Both effects must exist. The defaults are recomputed from the image's temperature
            // and tint. A changed effect keeps its user value and is sent again; an unchanged one
            // only takes the new default in the model.
            var temperatureEffect = GetEffectByName(filter.Effects, "Temperature");
            var savedTemperatureValue = temperatureEffect.Value;
            var enabledTemperatureEffect = temperatureEffect.IsEffectChanged();
            ResetRawDevelopEffectUIValue(temperatureEffect, data.Temperature);
            if (enabledTemperatureEffect)
            {
                temperatureEffect.Value = savedTemperatureValue;
                InternalSetEffectParameter(document, temperatureEffect, temperatureEffect.Value);
            }

            var tintEffect = GetEffectByName(filter.Effects, "Tint");
            var savedTintValue = tintEffect.Value;
            var enabledTintEffect = tintEffect.IsEffectChanged();
            ResetRawDevelopEffectUIValue(tintEffect, data.Tint);
            if (enabledTintEffect)
            {
                tintEffect.Value = savedTintValue;
                InternalSetEffectParameter(document, tintEffect, tintEffect.Value);
            }
        }

        private void ResetRawDevelopEffectUIValue(EffectDTO effect, float value)
        {
            // The default is converted to the model scale and the value reset to it.
            effect.Default = effect.ConverterToModel(value, effect);
            effect.Value = effect.Default;
        }

        private EffectDTO GetEffectByName(IList<IEffectDTO> effects, string effectName)
        {
            // Matches by ParamName despite the parameter's name; returns the first match, or null.
            for (int internalCounter = 0; internalCounter < effects.Count; internalCounter++)
            {
                var effect = effects[internalCounter];
                if (effect.ParamName == effectName)
                {
                    return (EffectDTO)effect;
                }
            }
            return null;
        }

        public void ClearMiplCacheBase(IImageDocument document)
        {
            // Sent to all main processors without a render.
            document.ProcessingManager.EnqueueOperationAllMain(new ClearCacheOperation());
        }

        public virtual void Dispose()
        {
            // Sets the flag only; repeated calls do nothing more.
            if (_disposed)
            {
                return;
            }

            _disposed = true;
        }

        #endregion
    }
}
