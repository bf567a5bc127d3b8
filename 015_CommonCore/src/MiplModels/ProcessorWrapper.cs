/*
 * Forwards layer, filter, effect, mask, transform and render calls to one engine image processor
 * held in a single field, and wraps the engine's brush and clone-and-stamp controllers with the ID
 * of the layer they edit. Most calls are null-conditional, so once Dispose clears the field they
 * do nothing and return null, false, zero, -1 or an empty rectangle. Rendering runs through
 * StartProcessing, which clears an abort flag, renders, and then reports failure if
 * AbortProcessing set the flag meanwhile. The GetLastResult and GetResult methods then read what
 * that render produced. The rectangle overloads of PrepareErase and PrepareCloneAndStamp render a
 * region through the private RenderImage helper.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using MiplWrapper;

namespace Common.Core.MiplModels
{
    /// <summary>
    /// The processing's access to the engine's image processor: layers, filters, effect values,
    /// masks and renders, with the engine's brush and clone-and-stamp controllers wrapped for the
    /// layer they work on. The processor can be replaced by a copy made on another processing.
    /// </summary>
    public class ProcessorWrapper : IDisposable
    {
        /// <summary>
        /// Kept so that CreateCloneAndStampController can build its engine controller with the same
        /// factory the processor was built with.
        /// </summary>
        private readonly IResultFactory _resultFactory;
        /// <summary>
        /// Not readonly: SetMiplImageProcessor replaces it and Dispose sets it to null, which is
        /// why the calls below guard against null.
        /// </summary>
        private MiplImageProcessor _processor;
        /// <summary>
        /// Volatile, so that a flag set from another thread while Render runs is seen by the check
        /// StartProcessing makes after Render returns.
        /// </summary>
        private volatile bool _isAborted;

        /// <summary>
        /// Builds a fresh processor from the factory, so a new wrapper has a processor until
        /// Dispose or a replacement.
        /// </summary>
        public ProcessorWrapper(IResultFactory resultFactory, IConvertImageHelper convertImageHelper)
        {
            _resultFactory = resultFactory;
            _processor = new MiplImageProcessor(resultFactory);
        }

        /// <summary>
        /// Gives null once the processor has been dropped by Dispose.
        /// </summary>
        public MiplImageProcessor GetCopyImageProcessor() => _processor?.Copy();

        /// <summary>
        /// A copy without the named effects, for previews that leave them out.
        /// </summary>
        public MiplImageProcessor GetCopyProcessorForPreview(List<string> noRenderEffectsNames) => _processor?.Copy(noRenderEffectsNames);

        /// <summary>
        /// Same behaviour as SetMiplImageProcessor, including keeping the current processor when
        /// given null.
        /// </summary>
        public void SetMiplProcessor(MiplImageProcessor processor)
        {
            SetMiplImageProcessor(processor);
        }

        /// <summary>
        /// A null processor keeps the current one.
        /// </summary>
        public void SetMiplImageProcessor(MiplImageProcessor processor)
        {
            _processor = processor ?? _processor;
        }

        public List<IMiplParameter> GetEffectParameters(uint idLayer, uint idEffect) => _processor?.GetEffectParameters(idLayer, idEffect);

        public void SetParameterValue(uint idLayer, uint idEffect, string nameParameter, float value) => _processor?.SetParameterValue(idLayer, idEffect, nameParameter, value);

        public void SetParameterOptionalData(uint idLayer, uint idEffect, string nameParameter, object optionalData) =>
            _processor?.SetParameterOptionalData(idLayer, idEffect, nameParameter, optionalData);

        public void SetEffectContext(Dictionary<uint, IMiplImage> pairs) => _processor?.SetEffectContext(pairs);

        /// <summary>
        /// Passes null as the insert-after argument, where the other overload passes the given
        /// layer ID.
        /// </summary>
        public void AddAdjustmentLayer(uint idLayer) => _processor?.AddAdjustmentLayer(idLayer, null);

        public void AddAdjustmentLayer(uint idLayer, uint insertAfterId) => _processor?.AddAdjustmentLayer(idLayer, insertAfterId);

        public void AddImageLayer(IMiplImage miplImage, uint idLayer) => _processor?.AddImageLayer(miplImage, idLayer, null);

        public void AddImageLayer(IMiplImage miplImage, uint idLayer, AddLayerParameters parameters) => _processor?.AddImageLayer(miplImage, idLayer, parameters);

        public void SetImageAsOriginal(MiplImageData miplImageData) => _processor?.SetImageAsOriginal(miplImageData);

        public void SetImageMappingMode(uint layerId, ImageMappingModes imageMappingMode, bool ignoreRotation) => _processor?.SetImageMappingMode(layerId, imageMappingMode);

        /// <summary>
        /// The trailing true is the only difference from AddFilterLayer, which passes false.
        /// </summary>
        public void AddFilterLayerFirstChild(uint idParentLayer, uint idLayer) => _processor?.AddFilterLayer(idParentLayer, idLayer, true);

        public void AddFilterLayer(uint idParentLayer, uint idLayer) => _processor?.AddFilterLayer(idParentLayer, idLayer, false);

        public void RemoveLayer(uint idLayer) => _processor?.RemoveLayer(idLayer);

        public void RemoveAllAboveLayer(uint idLayer) => _processor?.RemoveAllAboveLayer(idLayer);

        /// <summary>
        /// Filters are removed through the processor's RemoveLayer with the filter's ID, the same
        /// call RemoveLayer makes.
        /// </summary>
        public void RemoveFilter(uint idFilter) => _processor?.RemoveLayer(idFilter);

        public void RemoveEffect(uint layoutID, uint effectID) => _processor?.RemoveEffect(layoutID, effectID);

        public void MoveFilter(uint idFilter, uint idMovedOver) => _processor?.Move(idFilter, idMovedOver);

        public void MoveLayer(uint idLayer, uint idMovedOver) => _processor?.Move(idLayer, idMovedOver);

        /// <summary>
        /// -1 stands for "no position" when the processor is gone.
        /// </summary>
        public int GetLayerPosition(uint idLayer) => _processor?.GetLayerPosition(idLayer) ?? -1;

        public void ResetParametersValues(uint idFilter) => _processor?.ResetParametersValues(idFilter);

        public void AddEffect(IMiplImage image, uint idLayer, uint idEffect, string nameEffect) => _processor?.AddEffect(idLayer, idEffect, nameEffect);

        public void SetCropDescription(CropSettingWrapper cropSetting) => _processor?.SetCropDescription(cropSetting);

        public CropSettingWrapper GetCropDescription() => _processor?.GetCropDescription();

        /// <summary>
        /// The engine's brush on the layer's mask; null once the processor is gone.
        /// </summary>
        public BrushControllerWrapper CreateBrushController(uint idLayer)
        {
            // Each call makes a new wrapper around a new engine controller for that layer.
            return _processor == null ? null : new BrushControllerWrapper(_processor.CreateBrushController(idLayer), idLayer);
        }

        public BrushControllerWrapper CreateBrushController(uint idLayer, BrushSettingWrapper settings)
        {
            // A null settings object, or no processor, falls back to the overload above, which
            // gives null when there is no processor.
            return settings == null || _processor == null ? CreateBrushController(idLayer) : new BrushControllerWrapper(_processor.CreateBrushController(idLayer), settings, idLayer);
        }

        /// <summary>
        /// The area of the layer the brush changed since it was last asked.
        /// </summary>
        public Rectangle GetUpdateRect(uint idLayer) => _processor?.GetUpdateRect(idLayer) ?? Rectangle.Empty;

        /// <summary>
        /// A changed area of the image, in the pixels of a render of the region of interest at the
        /// given size.
        /// </summary>
        public Rectangle GetUpdatedRect(uint idLayer, Rectangle updateRect, Rectangle processingROI, Size processingSize)
        {
            // An empty update, or an ROI with no area, gives an empty rectangle; the ROI check
            // also keeps the divisions below from dividing by zero.
            if (updateRect.IsEmpty || processingROI.Width <= 0 || processingROI.Height <= 0)
            {
                return Rectangle.Empty;
            }

            // Example: an ROI of 1000x500 at (200,100) rendered at 500x250 gives scaleX = scaleY =
            // 0.5.
            var scaleX = (double)processingSize.Width / processingROI.Width;
            var scaleY = (double)processingSize.Height / processingROI.Height;
            // Clips the change to the ROI, so only the part that appears in the render is mapped.
            var rect = Rectangle.Intersect(updateRect, processingROI);
            // Continuing the example, an update (300,150,101,51) gives X = (300-200)*0.5 = 50, Y =
            // 25, W = ceil(50.5) = 51, H = ceil(25.5) = 26. The origin is truncated and the size
            // rounded up, so a partly covered pixel at the edge is kept.
            return new Rectangle((int)((rect.X - processingROI.X) * scaleX), (int)((rect.Y - processingROI.Y) * scaleY),
                (int)Math.Ceiling(rect.Width * scaleX), (int)Math.Ceiling(rect.Height * scaleY));
        }

        public void CreateMaskWithSize(uint layerID, float value) => _processor?.CreateMaskWithSize(layerID, value);

        public void RemoveMask(uint layerID) => _processor?.RemoveMask(layerID);

        public List<byte> GetMask(uint layerID) => _processor?.GetMask(layerID);

        public float[][] GetMask(uint layerID, Rectangle finalRect) => _processor?.GetMaskValues(layerID, finalRect);

        /// <summary>
        /// Null when the layer has no mask.
        /// </summary>
        public MiplMaskEmptyParameters GetMaskEmptyParameters(uint layerID) => _processor?.GetMask(layerID) == null ? null : new MiplMaskEmptyParameters();

        public void SetMask(uint layerID, List<byte> compressedMask) => _processor?.SetMask(layerID, compressedMask);

        /// <summary>
        /// A null mask sends null compressed data on to the processor.
        /// </summary>
        public void SetMask(uint layerID, IMiplMaskImage mask) => _processor?.SetMask(layerID, mask?.CompressMaskData());

        public void PasteMask(uint layerID) => _processor?.PasteMask(layerID);

        public void CopyMask(uint layerID) => _processor?.CopyMask(layerID);

        /// <summary>
        /// Reads as disabled once the processor is gone.
        /// </summary>
        public bool IsLayerEnabled(uint idLayer) => _processor?.IsLayerEnabled(idLayer) ?? false;

        public bool IsLayerNeedBlend(uint idLayer) => _processor?.IsLayerNeedBlend(idLayer) ?? false;

        /// <summary>
        /// The engine's scene detection is not part of the stand-in: no layer shows sky, skin or a
        /// portrait.
        /// </summary>
        public bool IsLayerHasSky(uint idLayer) => false;

        public bool IsLayerHasSkin(uint idLayer) => false;

        public bool IsLayerHasPortrait(uint idLayer) => false;

        public void SetLayerEnabled(uint idLayer, bool enabled) => _processor?.SetLayerEnabled(idLayer, enabled);

        /// <summary>
        /// Zero level and zero opacity are what callers get when the processor is gone.
        /// </summary>
        public uint GetLayerLevel(uint idLayer) => _processor?.GetLayerLevel(idLayer) ?? 0;

        public float GetLayerOpacity(uint idLayer) => _processor?.GetLayerOpacity(idLayer) ?? 0;

        public void SetBlendMode(uint layerID, MiplBlendMode blendMode) => _processor?.SetBlendMode(layerID, blendMode);

        public void SetImageOrientation(ImageOrientationEnum imageOrientation) => _processor?.SetImageOrientation(imageOrientation);

        public void FullClear() => _processor?.FullClear();

        public TransformImages PrepareTransform(uint layerID, ImageProcessorSettingsWrapper foregroundSettings, ImageProcessorSettingsWrapper backgroundSettings) =>
            _processor?.PrepareTransform(layerID, foregroundSettings, backgroundSettings);

        public void SetTransformMatrix(uint layerID, AffineTransformWrapper affineTransform) => _processor?.SetTransformMatrix(layerID, affineTransform.Matrix);

        public Matrix? GetTransformMatrix(uint layerID, bool matrixForDoc) => _processor?.GetTransformMatrix(layerID);

        public void SetShowMaskLayer(uint layerID)
        {
            if (_processor != null)
            {
                // Stored on the processor as the single layer whose mask it shows.
                _processor.ShownMaskLayerId = layerID;
            }
        }

        public void SetLayerOpacity(uint idLayer, float opacity) => _processor?.SetLayerOpacity(idLayer, opacity);

        public void SetFiltersAmount(uint idLayer, float amount) => _processor?.SetFiltersAmount(idLayer, amount);

        public BitmapSource GetMaskThumbnailData(uint idLayer) => _processor?.GetMaskThumbnail(idLayer);

        /// <summary>
        /// The blended image that erasing works on.
        /// </summary>
        public IMiplImage PrepareErase() => _processor?.GetCompositeImage(null);

        /// <summary>
        /// Renders the region at the given size and returns the last result image, or null when the
        /// render fails or there is no processor.
        /// </summary>
        public IMiplImage PrepareErase(Rectangle imageProcessingRect, Size imageResultSize, bool applyCrop) => RenderImage(imageProcessingRect, imageResultSize, applyCrop);

        /// <summary>
        /// The layer with what its mask covers inpainted.
        /// </summary>
        public IMiplImage Erase(uint operateOnLayerID, ImageInpaintMethodEnum method, ImageInpaintProgressDelegate progress = null) =>
            _processor?.Erase(operateOnLayerID, method, progress);

        /// <summary>
        /// Same composite request as the parameterless PrepareErase.
        /// </summary>
        public IMiplImage PrepareCloneAndStamp() => _processor?.GetCompositeImage(null);

        public IMiplImage PrepareCloneAndStamp(Rectangle imageProcessingRect, Size imageResultSize, bool applyCrop) => RenderImage(imageProcessingRect, imageResultSize, applyCrop);

        public CloneAndStampControllerWrapper CreateCloneAndStampController(uint idLayer)
        {
            // The controller edits this layer's composite image and is built with the stored
            // result factory.
            var workingImage = _processor?.GetCompositeImage(idLayer);
            return new CloneAndStampControllerWrapper(new MiplCloneAndStampController(_resultFactory, workingImage), idLayer);
        }

        public IMiplMaskImage GetLuminosityMask() => _processor?.GetLuminosityMask();

        /// <summary>
        /// False when the processing was aborted or there is nothing to render.
        /// </summary>
        public bool StartProcessing(ImageProcessorSettingsWrapper imageProcessorSettings)
        {
            // Cleared first, so an abort left over from an earlier run does not fail this one.
            _isAborted = false;
            // A successful Render still gives false if AbortProcessing ran before it returned.
            return _processor != null && _processor.Render(imageProcessorSettings) && !_isAborted;
        }

        /// <summary>
        /// These read the outcome of the most recent render on the current processor.
        /// </summary>
        public IMiplImage GetLastResultMiplImage() => _processor?.GetLastResultImage();

        public MiplGLImage GetResultGLImage(Size resultSize) => _processor?.GetResultGLImage(resultSize);

        public MiplImageData GetLastResultMiplImageData() => _processor?.GetLastResultImageData();

        public MiplGLImage GetOriginalGLImage(Rectangle imageRect, Size imageSize) => _processor?.GetOriginalGLImage(imageRect, imageSize);

        public MiplImageData GetOriginalMiplImageData() => _processor?.GetOriginalImageData();

        /// <summary>
        /// The mask overlay of the view; null when the layer has no mask.
        /// </summary>
        public MiplGLImageMask GetGLMask(uint layerID, Rectangle finalRect) => _processor?.GetMask(layerID) == null ? null : new MiplGLImageMask();

        public void SetShowColdPixels(bool show)
        {
            if (_processor != null)
            {
                _processor.IsShowColdPixels = show;
            }
        }

        public void SetShowHotPixels(bool show)
        {
            if (_processor != null)
            {
                _processor.IsShowHotPixels = show;
            }
        }

        public void SetOverlayPixelsType(OverlayPixelsTypeEnum pixelsType)
        {
            _processor.OverlayPixelsType = pixelsType;
        }

        public IMiplImage GetExportImage(ImageProcessorSettingsWrapper imageProcessorSettings) => _processor?.GetExportImage(imageProcessorSettings);

        public void SetLayerNeedReblend(uint layerID) => _processor?.SetLayerNeedReblend(layerID);

        public void SetUpdateCallback(Action action) => _processor?.SetUpdateCallback(action);

        public void AbortProcessing()
        {
            // Only raises the flag; nothing on the processor is called, so a running Render
            // finishes and StartProcessing then reports false.
            _isAborted = true;
        }

        public void ChangeCanvasSize(Size oldCanvasSize, Dictionary<uint, PointF> baseLayerScales) => _processor?.ChangeCanvasSize(oldCanvasSize, baseLayerScales);

        public void Dispose()
        {
            // Drops the reference without calling anything on the processor; later guarded calls
            // become no-ops.
            _processor = null;
        }

        private IMiplImage RenderImage(Rectangle imageProcessingRect, Size imageResultSize, bool applyCrop)
        {
            // Only the ROI, the result size and the crop switch are set; every other setting keeps
            // its default.
            var settings = new ImageProcessorSettingsWrapper
            {
                ProcessingROI = imageProcessingRect,
                ProcessingSize = imageResultSize,
                IsApplyCrop = applyCrop
            };
            // The abort flag is not consulted here, and a failed render gives null instead of a
            // stale result.
            return _processor != null && _processor.Render(settings) ? _processor.GetLastResultImage() : null;
        }
    }
}
