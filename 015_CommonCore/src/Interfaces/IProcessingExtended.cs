/*
 * Declares the engine-level calls on one processing: copying or replacing its image processor,
 * building and editing layers, filters, effects and masks, the brush, gradient, erase and
 * clone-and-stamp tools, transforms, rendering and export. Because it extends IProcessing, one
 * object carries both the queue with its callbacks and these calls. By the aliases above, Point is
 * the WPF point and Size is the System.Drawing size.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Common.Core.Processing;
using Common.Infrastructure.Models.FlipRotate;
using MiplWrapper;
using Point = System.Windows.Point;
using Size = System.Drawing.Size;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// The engine-level calls of a processing, which the queued operations make.
    /// </summary>
    public interface IProcessingExtended : IProcessing
    {
        /// <summary>
        /// The preview copy also takes a list of effect names, by its parameter name those not
        /// rendered; SetMiplProcessor takes a processor back in.
        /// </summary>
        MiplImageProcessor CopyMiplImageProcessor();

        MiplImageProcessor CopyMiplImageProcessorForPreview(List<string> noRenderEffectsNames);

        void SetMiplProcessor(MiplImageProcessor processor);

        void SetRenderMask(uint idLayout, bool isRenderMask);

        /// <summary>
        /// Parameters are addressed by layer id, effect id and parameter name; values are floats,
        /// and optional data is an untyped object.
        /// </summary>
        List<IMiplParameter> GetEffectParameters(uint idLayer, uint idEffect);

        void SetEffectParameter(uint idLayer, uint idEffect, string nameParameter, float value);

        void SetParameterOptionalData(uint idLayer, uint idEffect, string nameParameter, object optionalData);

        void SetEffectContext(Dictionary<uint, IMiplImage> pairs);

        /// <summary>
        /// One overload takes only the new id, the other also the id of the layer to insert after.
        /// </summary>
        void AddAdjustmentLayer(uint idLayer);

        void AddAdjustmentLayer(uint idLayer, uint insertAfterId);

        /// <summary>
        /// Layer ids are uint and come from the caller, since every add call takes the new id as a
        /// parameter.
        /// </summary>
        void AddImageLayer(IMiplImage miplImage, uint idLayer);

        void SetImageAsOriginal(MiplImageData miplImageData);

        void AddImageLayer(IMiplImage miplImage, uint idLayer, AddLayerParameters parameters);

        void SetImageMappingMode(uint layerId, ImageMappingModes imageMappingMode, bool ignoreRotation);

        void AddFilterLayerFirstChild(uint idParentLayer, uint idLayer);

        void AddFilterLayer(uint idParentLayer, uint idLayer);

        void RemoveLayer(uint idLayer);

        void RemoveAllAboveLayer(uint idLayer);

        void RemoveFilter(uint idFilter);

        void RemoveEffect(uint layoutID, uint effectID);

        void MoveFilter(uint idFilter, uint idMovedOver);

        void MoveLayer(uint idLayer, uint idMovedOver);

        int GetLayerPosition(uint idLayer);

        void ResetFilterParameters(uint idFilter);

        void AddEffect(IMiplImage image, uint idLayer, uint idEffect, string nameEffect);

        void SetCropDescription(ICropAdjustment cropAdjustment);

        /// <summary>
        /// One overload takes only the layer id, the other also a BrushSettingWrapper.
        /// </summary>
        void CreateMiplBrushController(uint idLayer);

        void CreateMiplBrushController(uint idLayer, BrushSettingWrapper settings);

        Rectangle GetUpdateRect();

        void SetBrushSetting(BrushSettingWrapper brushSetting);

        void SetMaskSetting(MaskSettingWrapper maskSetting);

        void ForceDensityFeatherApplying();

        void SetBrushMode(BrushModeEnum brushMode);

        /// <summary>
        /// StartBrush, Stroke, FinishBrush and CancelBrush are the calls of one brush stroke;
        /// Stroke takes WPF points, so positions may be fractional.
        /// </summary>
        void StartBrush();

        void FinishBrush();

        void CancelBrush();

        void Stroke(Point point);

        void ResetBrush();

        void ClearMask(uint layerID);

        void FillMask(uint layerID);

        void CreateMaskWithSize(uint layerID, float value);

        void RemoveMask(uint layerID);

        /// <summary>
        /// GetMask returns the mask as a byte list; SetMask with a byte list takes it as
        /// compressed, by its parameter name, and another SetMask overload takes an engine mask
        /// image instead.
        /// </summary>
        List<byte> GetMask(uint layerID);

        MiplMaskEmptyParameters GetMaskEmptyParameters(uint layerID);

        void SetMask(uint layerID, List<byte> compressedMask);

        /// <summary>
        /// Each gradient takes its settings and an isPreview flag.
        /// </summary>
        void ApplyLinearGradient(LinearGradientSettingWrapper setting, bool isPreview);

        void ApplyRadialGradient(RadialGradientSettingWrapper setting, bool isPreview);

        void SetBrushImageOrientation(ImageOrientationEnum imageOrientation);

        void InvertMask(uint layerID);

        void PasteMask(uint layerID);

        void CopyMask(uint layerID);

        bool IsLayerEnabled(uint idLayer);

        bool IsLayerNeedBlend(uint idLayer);

        bool IsLayerHasSky(uint idLayer);

        bool IsLayerHasSkin(uint idLayer);

        bool IsLayerHasPortrait(uint idLayer);

        void SetLayerEnabled(uint idLayer, bool enabled);

        uint GetLayerLevel(uint idLayer);

        float GetLayerOpacity(uint idLayer);

        void SetBlendMode(uint layerID, MiplBlendMode blendMode);

        void SetImageOrientation(ImageOrientationEnum imageOrientationEnum);

        void ClearCache();

        /// <summary>
        /// Takes separate processor settings for foreground and background plus the flip and rotate
        /// state, and returns a TransformImages.
        /// </summary>
        TransformImages PrepareTransform(uint layerID, ImageProcessorSettingsWrapper foregroundSettings, ImageProcessorSettingsWrapper backgroundSettings, FlipRotateInfo flipRotateInfo);

        void SetTransformMatrix(uint layerID, AffineTransformWrapper affineTransform);

        /// <summary>
        /// Returns a nullable WPF Matrix, so callers must handle a missing one.
        /// </summary>
        Matrix? GetTransformMatrix(uint layerID, bool matrixForDoc);

        void ShowMaskLayerInResult(uint layerID);

        void SetLayerOpacity(uint idLayer, float opacity);

        void SetFiltersAmount(uint idLayer, float amount);

        BitmapSource GetMaskThumbnail(uint idLayer, FlipRotateInfo flipRotateInfo);

        /// <summary>
        /// Erase and clone-and-stamp each have a prepare call with no arguments and one taking a
        /// processing rectangle, result size and crop flag; each returns an engine image.
        /// </summary>
        IMiplImage PrepareErase();

        IMiplImage PrepareErase(Rectangle imageProcessingRect, Size imageResultSize, bool applyCrop);

        IMiplImage Erase(uint operateOnLayerID, ImageInpaintMethodEnum method, ImageInpaintProgressDelegate progress = null);

        IMiplImage PrepareCloneAndStamp();

        IMiplImage PrepareCloneAndStamp(Rectangle imageProcessingRect, Size imageResultSize, bool applyCrop);

        IMiplMaskImage GetLuminosityMask();

        void SetMask(uint layerID, IMiplMaskImage mask);

        /// <summary>
        /// Takes an operation id alongside the settings and returns the render result.
        /// </summary>
        IRenderResult Render(long operationID, RenderSetting renderSettings);

        void SetShowColdPixels(bool show);

        void SetShowHotPixels(bool show);

        void ExportImage(MiplExportParameters parameters, ImageProcessorSettingsWrapper imageProcessorSettings);

        void ExportImage(MiplExportParameters parameters, ImageProcessorSettingsWrapper imageProcessorSettings, List<ILayer> layers);

        IMiplImage GetCurrentImage(Size size);

        IMiplImage GetCurrentImage(RenderSetting renderSetting);

        IMiplImage GetCurrentCroppedImage();

        void SetLayerNeedReblend(uint layerID);

        void SetMiplImageProcessorUpdateCallback(Action action);

        void ChangeCanvasSize(Size oldCanvasSize, List<ILayer> layers);

        void SetCloneAndStampBrushSetting(BrushSettingWrapper brushSetting);

        void SetCloneAndStampBrushMode(BrushModeEnum brushMode);

        void PreviewCloneAndStamp(Point point);

        void SetOverlayPixelsType(OverlayPixelsTypeEnum pixelsType);

        /// <summary>
        /// The clone-and-stamp calls mirror the brush ones, with separate clone and stamp points
        /// and a preview that can be cancelled.
        /// </summary>
        void CreateMiplCloneAndStampController(uint idLayer);

        void SetClonePoint(Point point);

        void SetStampPoint(Point point);

        void StartCloneAndStampBrush();

        void FinishCloneAndStampBrush();

        void CancelCloneAndStampBrush();

        void StrokeCloneAndStamp(Point point);

        void CancelPreviewCloneAndStamp();

        void ResetCloneAndStampBrush();

        IMiplImage GetCloneAndStampFullResult();
    }
}
