/*
 * Builds a preview of a preset on the document's current layer by queuing operations on the
 * document's processing manager and handing back a task for the rendered bitmap. GetPreviewImage
 * runs the steps in a fixed order: make the captured layer current and sync its transform, queue
 * mask removal, set opacity and filter amount to 1, give the pruned preset filters to the layers
 * manager, then queue a pause operation that renders at preview size. Filter pruning drops
 * recursive adjustment layers that hold any effect listed in _listNoRenderEffects.
 * AddDevelopFilter and SetEffectValue build a filter tree operation by operation, using IDs from
 * the document's number generator. Each step returns a factory result wrapping this instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mime;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using Common.Core.DataModels;
using Common.Core.DTO;
using Common.Core.Extensions;
using Common.Core.Helpers;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Operations;
using Common.Core.Operations.Layers;
using Common.Core.Operations.Mask;
using Common.Core.Processing;
using Common.Infrastructure.Common.Collections.Interfaces;
using Common.Infrastructure.Enums;
using Common.MVVM.Extensions;
using Common.Native.Models;
using MiplWrapper;

namespace Common.Core.Models.Presets
{
    public class PresetProcessingModel: IPresetProcessingModel
    {
        #region Fields

        private readonly IFiltersInfo _filtersInfo;

        /// <summary>
        /// preview settings class
        /// </summary>
        private PreviewPresetSizeModel _previewPresetSizeModel;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the factory.
        /// </summary>
        /// <value>
        /// The factory.
        /// </value>
        protected IResultFactory Factory { get; }

        #endregion

        #region Constructors

        /// <summary>
        /// The result factory is used by every step to wrap its return value; the preview-size
        /// helper is created per instance and holds the preview render-size logic.
        /// </summary>
        public PresetProcessingModel(IFiltersInfo filtersInfo, IResultFactory factory)
        {
            Factory = factory;
            _filtersInfo = filtersInfo;
            _previewPresetSizeModel = new PreviewPresetSizeModel();
        } // PresetProcessingModel()
        #endregion // Constructors

        #region Methods

        #region Public

        /// <summary>
        /// Gets the preview image.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="layersManager">The layers manager.</param>
        /// <param name="preset">The preset.</param>
        /// <param name="token">The token.</param>
        /// <returns></returns>
        [HandleProcessCorruptedStateExceptions]
        public virtual IResult<Task<BitmapSource>> GetPreviewImage(IImageDocument document, ICommonLayersManager layersManager, IFiltersGroupDTO preset, CancellationToken token)
        {
            // Any exception other than cancellation is replaced by a new
            // OperationCanceledException, so callers see one exception type whether the preview
            // was cancelled or failed. The attribute lets corrupted-state exceptions from native
            // code reach this catch.
            try
            {

                token.ThrowIfCancellationRequested();
                // Captured before any layer work so RemoveAboveLayers can compare it with the
                // document's current layer and re-select it by ID if they differ.
                var currentLayer = document.CurrentLayer;

                // Layer setup is queued before the preset filters so the filter group update and
                // the render operate on the re-selected layer.
                RemoveAboveLayers(document, layersManager, currentLayer, token);

                SetLayerProperties(document, token);
                AddPresetToProcessing(document, layersManager, preset, token);
                token.ThrowIfCancellationRequested();
                // Render settings combine the stored flip/rotate info with the current image size;
                // the preview-size helper decides the output dimensions.
                var renderSetting = _previewPresetSizeModel.GetRenderSettings(document.ImageStorage.FlipRotateInfo, document.ImageStorage.ImageInfo.CurrentImageSize);
                token.ThrowIfCancellationRequested();
                // The returned task completes when the processing manager runs the pause operation
                // queued after all earlier operations.
                return AddRenderOperation(document, renderSetting, token);
                
            }
            catch (OperationCanceledException)
            {
                // Rethrown as is so a real cancellation keeps its token and stack.
                throw;
                
            }
            catch (System.Exception)
            {
                throw new OperationCanceledException();
            }

        } // GetPreviewImage()

        #region protected

        /// <summary>
        /// Adds the develop filter.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="layer">The layer.</param>
        /// <param name="filter">The filter.</param>
        /// <param name="presetEffects">The preset effects.</param>
        /// <param name="parentID">The parent identifier.</param>
        /// <param name="token">The token.</param>
        /// <param name="isFirstChild">if set to <c>true</c> [is first child].</param>
        /// <returns></returns>
        protected virtual IResult<PresetProcessingModel> AddDevelopFilter(IImageDocument document, ILayer layer, AdjustmentLayerInfo filter, List<IEffectDTO> presetEffects, uint parentID,
            CancellationToken token, bool isFirstChild = false)
        {
            // The filter node is queued under parentID before any of its effects, since effect
            // operations refer to filterID.
            token.ThrowIfCancellationRequested();
            var filterID = document.NumberGeneratorService.GetNextID();
            token.ThrowIfCancellationRequested();
            document.ProcessingManager.EnqueueOperationMain(new AddFilterLayerOperation(parentID, filterID, isFirstChild));
            // Effect parameters are chosen for the layer's type and raw flag, so the same filter
            // can yield different parameter sets on raw and non-raw layers.
            var effects = filter.GetEffects(layer.LayerType, layer.IsRaw).ToList();
            // Parameters are grouped by effect name, one effect per group. For example parameters
            // A.x, A.y and B.z give two effects, A and B, and three SetEffectValue calls.
            foreach (var item in effects.GroupBy(p => p.EffectName, x => x))
            {
                token.ThrowIfCancellationRequested();
                var effect = item.Key;
                var effectID = document.NumberGeneratorService.GetNextID();
                token.ThrowIfCancellationRequested();
                // The cast needs the concrete Layer type; any other ILayer implementation throws
                // InvalidCastException here.
                document.ProcessingManager.EnqueueOperationMain(new AddEffectOperation(((Layer)layer).ImageSource, filterID, effectID, effect));

                // Each template parameter is cloned before SetEffectValue may overwrite its Value,
                // so the filter's own effect list is not changed; the preset value is the first
                // preset effect with the same ParamName.
                item.ToList().ForEach(dto => SetEffectValue(document, filterID, effectID, (IEffectDTO)dto.Clone(), presetEffects.FirstOrDefault(x => x.ParamName == dto.ParamName), token));
                // The three lens-correction parameters are queued on every effect of the filter,
                // not only on one.
                SetDevelopParameters(document, layer, filterID, effectID, effect, token);
            }
            token.ThrowIfCancellationRequested();
            // Child filters are added recursively under this filter's ID with isFirstChild left
            // false; their results are not inspected.
            filter.Child?.ForEach(x => AddDevelopFilter(document, layer, x, presetEffects, filterID, token));
            return Factory.CreateResult<PresetProcessingModel>().SetResult(this);
        } // AddDevelopFilter()

        /// <summary>
        /// Sets the effect value.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="filterID">The filter identifier.</param>
        /// <param name="effectID">The effect identifier.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="presetParameter">The preset parameter.</param>
        /// <param name="token">The token.</param>
        /// <returns></returns>
        protected virtual IResult<PresetProcessingModel> SetEffectValue(IImageDocument document, uint filterID, uint effectID, IEffectDTO parameter, IEffectDTO presetParameter,
            CancellationToken token)
        {
            var result = Factory.CreateResult<PresetProcessingModel>().SetResult(this);
            // A missing preset parameter or a pending cancellation returns quietly here, while the
            // later check throws instead.
            if (presetParameter == null || token.IsCancellationRequested)
            {
                return result;
            }

            // Preset parameters still at their unchanged state queue nothing, so the effect keeps
            // its template value.
            if (!((EffectDTO)presetParameter).IsEffectChanged())
            {
                return result;
            }

            // The value is copied only when the two objects differ; assigning a parameter onto
            // itself is skipped.
            if (!ReferenceEquals(parameter, presetParameter))
            {
                ((EffectDTO)parameter).Value = presetParameter.Value;
            }

            // The MIPL-side value may differ from the raw Value; it is what the processing engine
            // receives.
            var value = ((IEffectMIPL)parameter).GetValue();
            token.ThrowIfCancellationRequested();
            document.ProcessingManager.EnqueueOperationMain(new SetEffectParameterOperation(filterID, effectID, parameter.ParamName, value));
            // Optional data is queued only for Image, NamedString and ArrayReal; every other type
            // sends just the numeric value.
            switch (parameter.OptionalDataType)
            {
                case OptionalDataTypes.Image:
                    {
                        var filePath = presetParameter.OptionalData as string;
                        if (!string.IsNullOrEmpty(filePath))
                        {
                            if (System.IO.File.Exists(filePath))
                            {
                                // A sibling thumbnail is preferred when present, e.g.
                                // C:\tex\wood.png becomes C:\tex\wood_tumb.jpeg if that file
                                // exists; a missing or empty path is passed on unchanged.
                                var tumbPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(filePath), $"{System.IO.Path.GetFileNameWithoutExtension(filePath)}_tumb.jpeg");
                                if (System.IO.File.Exists(tumbPath))
                                {
                                    filePath = tumbPath;
                                }

                            }

                        }
                        token.ThrowIfCancellationRequested();
                        document.ProcessingManager.EnqueueOperationMain(new SetOptionalDataParameterOperation(filterID, effectID, parameter.ParamName, filePath));
                        break;
                    }
                case OptionalDataTypes.NamedString:
                case OptionalDataTypes.ArrayReal:
                    token.ThrowIfCancellationRequested();
                    // Named strings and real arrays go to the engine as the preset's raw
                    // OptionalData, with no file lookup.
                    document.ProcessingManager.EnqueueOperationMain(new SetOptionalDataParameterOperation(filterID, effectID, parameter.ParamName, presetParameter.OptionalData));
                    break;
                    
            }

            return result;
        } //SetEffectValue()

        /// <summary>
        /// Sets develop parameters 
        ///
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="layer">The layer.</param>
        /// <param name="filterID">The filter identifier.</param>
        /// <param name="effectID"></param>
        /// <param name="effectName"></param>
        /// <param name="token">The token.</param>
        /// <returns></returns>
        protected virtual IResult<PresetProcessingModel> SetDevelopParameters(IImageDocument document, ILayer layer, uint filterID, uint effectID, string effectName,
            CancellationToken token)
        {
            // The layer's develop settings are applied as float parameters with fixed names, so a
            // preset never overrides them.
            var result = Factory.CreateResult<PresetProcessingModel>().SetResult(this);
            SetDevelopParameterValue(document, filterID, effectID, "AutoLensCorrectionOn", layer.DevelopParameters.FixLensDistortion, token);
            SetDevelopParameterValue(document, filterID, effectID, "ChromaticAberrationOn", layer.DevelopParameters.RemoveChromaticAberration, token);
            SetDevelopParameterValue(document, filterID, effectID, "DefringeOn", layer.DevelopParameters.Defringe, token);

            return result;
        } // SetDevelopParameters()

        /// <summary>
        /// Sets the layer properties.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="token">The token.</param>
        /// <returns></returns>
        protected virtual IResult<PresetProcessingModel> SetLayerProperties(IImageDocument document, CancellationToken token)
        {
            var result = Factory.CreateResult<PresetProcessingModel>().SetResult(this);
            // Cancellation returns without throwing, so GetPreviewImage only notices it at its
            // next ThrowIfCancellationRequested.
            if (token.IsCancellationRequested)
            {
                return result;
            }
            // Opacity and filter amount are forced to 1 so the preview shows the preset without
            // the layer's own blending strength.
            document.ProcessingManager.EnqueueOperationMain(new SetLayerOpacityOperation(document.CurrentLayer.ID, 1));
            if (token.IsCancellationRequested)
            {
                return result;
            }
            document.ProcessingManager.EnqueueOperationMain(new SetFiltersAmountOperation(document.CurrentLayer.ID, 1));
            return result;
        } // SetLayerProperties()

        /// <summary>
        /// Removes the above layers.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="layersManager">The layers manager.</param>
        /// <param name="currentLayer">The current layer.</param>
        /// <param name="token">The token.</param>
        /// <returns></returns>
        protected virtual IResult<PresetProcessingModel> RemoveAboveLayers(IImageDocument document, ICommonLayersManager layersManager, ILayer currentLayer, CancellationToken token)
        {
            IResult<PresetProcessingModel> result = Factory.CreateResult<PresetProcessingModel>().SetResult(this);
            if (token.IsCancellationRequested)
            {
                return result;
            }

            // The matrix is read before any layer switch, so it belongs to the layer that was
            // current on entry.
            var prevMatrix = document.CurrentLayer.TransformMatrix;
            var curMatrix = currentLayer.TransformMatrix;
            if (token.IsCancellationRequested)
            {
                return result;
            }
            // Only switches when the IDs differ, avoiding a redundant current-layer change.
            if (document.CurrentLayer.ID != currentLayer.ID)
            {
                layersManager.SetCurrentLayer(document, currentLayer.ID);
            }

            // Runs after the switch so the matrix is applied to the newly current layer.
            SyncLayersTransform(document, layersManager, prevMatrix, curMatrix);
            if (token.IsCancellationRequested)
            {
                return result;
            }
            // The returned task is not awaited; the mask removal is only queued and runs in queue
            // order.
            document.ProcessingManager.EnqueueOperationMainAsync(new RemoveMaskOperation(document.CurrentLayer.ID));
            return result;

        } // RemoveAboveLayers()

        /// <summary>
        /// Synchronizes the layers transform.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="layersManager">The layers manager.</param>
        /// <param name="previous">The previous.</param>
        /// <param name="current">The current.</param>
        /// <returns></returns>
        protected virtual IResult<PresetProcessingModel> SyncLayersTransform(IImageDocument document, ICommonLayersManager layersManager, System.Windows.Media.Matrix previous, System.Windows.Media.Matrix current)
        {
            IResult<PresetProcessingModel> result = Factory.CreateResult<PresetProcessingModel>().SetResult(this);
            // Uses the document's own cancellation token, not the caller's, and throws rather than
            // returning.
            document.CancellationToken.ThrowIfCancellationRequested();
            // The layers manager is called only when the matrices differ; equal matrices leave the
            // layer untouched.
            if (previous != current)
            {
                var parameters = new Common.Core.DataModels.Parameters.SetTransformMatrixParameters()
                {
                    LayerID = document.CurrentLayer.ID,
                    Matrix = current
                };
                layersManager.SetTransformMatrixFromDocument(document, parameters);
            }

            return result;

        } // SyncLayersTransform()

        /// <summary>
        /// Sets the develop parameter value.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="filterID">The filter identifier.</param>
        /// <param name="effectID">The effect identifier.</param>
        /// <param name="parameterName">Name of the parameter.</param>
        /// <param name="value">The value.</param>
        /// <param name="token">The token.</param>
        /// <returns></returns>
        protected virtual IResult<PresetProcessingModel> SetDevelopParameterValue(IImageDocument document, uint filterID, uint effectID, string parameterName,
            double value, CancellationToken token)
        {
            var result = Factory.CreateResult<PresetProcessingModel>().SetResult(this);
            token.ThrowIfCancellationRequested();
            // The double is narrowed to float because the effect parameter operation takes a float
            // here.
            document.ProcessingManager.EnqueueOperationMain(new SetEffectParameterOperation(filterID, effectID, parameterName, (float)value));

            return result;
        } // SetDevelopParameterValue()

        /// <summary>
        /// Adds the preset to processing.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="layersManager">The layers manager.</param>
        /// <param name="preset">The preset.</param>
        /// <param name="token">The token.</param>
        /// <returns></returns>
        protected virtual IResult<PresetProcessingModel> AddPresetToProcessing(IImageDocument document, ICommonLayersManager layersManager, IFiltersGroupDTO preset, CancellationToken token)
        {
            var result = Factory.CreateResult<PresetProcessingModel>().SetResult(this);
            // Pruning results replace the preset's filter list in place, so the caller's preset
            // object is modified.
            var filterGroupDTO = GetFiltersGroupDTOForProcessing(preset.Filters);
            // Payloads gathered during pruning are carried on this result.
            result.AddPayload(filterGroupDTO.GetPayload());
            preset.SetFilters(filterGroupDTO.GetData());
            // The layers manager receives the pruned preset for the current layer, which
            // RemoveAboveLayers has already set.
            layersManager.UpdateFilterGroup(document, document.CurrentLayer.ID, preset, token);
            return result;

        } // AddPresetToProcessing()

        /// <summary>
        /// Gets the filters group dto for processing.
        /// </summary>
        /// <param name="filters">The filters.</param>
        /// <returns></returns>
        protected IResult<IList<IFilterDTO>> GetFiltersGroupDTOForProcessing(IExtendedReadOnlyCollection<IFilterDTO> filters)
        {
            var result = new List<IFilterDTO>();
            var res = Factory.CreateResult<IList<IFilterDTO>>().SetResult(result);
            // Recursive adjustment layers holding a no-render effect are dropped; other filters
            // are kept and their sublayers pruned the same way. For [A recursive with sharpen, B
            // plain with sharpen, C with sub [D recursive with denoise]] the result is [B, C with
            // empty sublayers].
            for (int index = 0; index < filters.Count; index++)
            {
                var filter = filters[index];
                var noRenderResult = IsFilterConsistNoRenderEffect(filter);
                res.AddPayload(noRenderResult.GetPayload());
                if (noRenderResult.GetData() && filter.FilterType == FilterType.AdjustmentLayerRecursive)
                {
                    continue;
                }
                if (filter.SubFilters != null)
                {
                    var filterGroupDTO = GetFiltersGroupDTOForProcessing(filter.SubFilters);
                    res.AddPayload(filterGroupDTO.GetPayload());
                    // Each kept filter's SubFilters is reassigned, so pruning changes the filter
                    // objects themselves as well as the returned list.
                    filter.SubFilters = filterGroupDTO.GetData().ToExtendedReadOnly();
                }
                result.Add(filter);
            }

            return res;

        } // GetFiltersGroupDTOForProcessing()

        /// <summary>
        /// Determines whether [is filter consist no render effect] [the specified filter].
        /// </summary>
        /// <param name="filter">The filter.</param>
        /// <returns></returns>
        protected virtual IResult<bool> IsFilterConsistNoRenderEffect(IFilterDTO filter)
        {
            var result = Factory.CreateResult<bool>();
            // A null filter or null effect list counts as false; names are matched exactly against
            // the list.
            bool res = filter?.Effects != null && filter.Effects.Any(e => _listNoRenderEffects.ToArray().Contains(e.EffectName));
            return result.SetResult(res);

        } // IsFilterConsistNoRenderEffect()

        /// <summary>
        /// Adds the render operation.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="renderSetting">The render setting.</param>
        /// <param name="token">The token.</param>
        /// <returns></returns>
        protected virtual IResult<Task<BitmapSource>> AddRenderOperation(IImageDocument document, RenderSetting renderSetting, CancellationToken token)
        {
            token.ThrowIfCancellationRequested();
            IResult<Task<BitmapSource>> result = Factory.CreateResult<Task<BitmapSource>>();
            // The renderer is wrapped in a pause operation so it runs on the processing queue with
            // the processing instance it supplies; renderSetting is captured by the lambda.
            PauseOperation<BitmapSource> preheatPreviewOperation = new PauseOperation<BitmapSource>(
                (IProcessingExtended processing) =>
                {
                    return GetBitmapSource(processing, renderSetting);
                });
            token.ThrowIfCancellationRequested();
            // The task is returned without awaiting; the render happens only when the queue
            // reaches this operation.
            Task<BitmapSource> bitmapSourceTask = document.ProcessingManager.EnqueueOperationMainAsync(preheatPreviewOperation);
            token.ThrowIfCancellationRequested();
            return result.SetResult(bitmapSourceTask);   

        } // AddRenderOperation()

        /// <summary>
        /// Gets the bitmap source.
        /// </summary>
        /// <param name="processing">The processing.</param>
        /// <param name="renderSetting">The render setting.</param>
        /// <returns></returns>
        protected virtual BitmapSource GetBitmapSource(IProcessingExtended processing, RenderSetting renderSetting)
        {
            // The null-conditional chain yields null if processing or its current image is null,
            // and that null is returned unchanged.
            BitmapSource bitmapSource = processing?.GetCurrentImage(renderSetting)?.GetImage(MonitorInfo.ColorContext, MonitorInfo.MiplColorProfile).GetData();
            if (bitmapSource != null && FlipRotateHelper.CheckForFlipRotate(renderSetting.FlipRotateInfo))
            {
                // Flip and rotate are applied to a WriteableBitmap copy only when the settings
                // call for it; otherwise the converted bitmap is returned as is.
                bitmapSource = FlipRotateHelper.ApplyFlipRotateTransform(new WriteableBitmap(bitmapSource), renderSetting.FlipRotateInfo);
                if (bitmapSource.CanFreeze)
                {
                    // Freezing makes the transformed bitmap readable from other threads, such as
                    // the WPF UI thread, after the task completes.
                    bitmapSource.Freeze();
                }
            }
            return bitmapSource;

        }

        #endregion // protected

        #endregion // Public

        #endregion // Methods

        #region PrivateMembers

        /// <summary>
        /// Effect names that mark a recursive adjustment layer for removal from the preview;
        /// compared by exact string equality.
        /// </summary>
        internal static readonly string[] _listNoRenderEffects = new[]{"MIPLDenoiseLaplacianEffect", "MIPLSharpenEffect", "MIPLDetailsEffect"};

        #endregion
    }
}
