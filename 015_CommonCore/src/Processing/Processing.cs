/*
 * Wraps an image processor behind one facade that forwards layer, effect, mask, transform and
 * export calls. Most calls use null-conditional access, so after disposal they do nothing and
 * return defaults such as null, false, 0 or -1. One brush controller is kept per instance and
 * bound to one layer; mask edits on other layers use a temporary controller, while replacing the
 * active layer's mask recreates the controller with its saved brush setting. Render runs one pass:
 * compute an update rectangle, process, then fetch the result, original, histogram and mask
 * images, checking the abort and disposed flags between stages. A render queue built in Init runs
 * enqueued operations and reports its stop and failure events through this object's callbacks.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Settings;
using Common.Core.MiplModels;
using Common.Core.Models;
using Common.Core.Operations;
using Common.Infrastructure;
using ApplicationEnvironment = Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Models;
using FlipRotate = Common.Infrastructure.Models.FlipRotate;
using MiplWrapper;
using Unity;
using Point = System.Windows.Point;
using Size = System.Drawing.Size;

namespace Common.Core.Processing
{
	public class Processing : IProcessingExtended
	{
		/// <summary>
		/// Overwritten in Init: true only for ProcessingTypeEnum.Low. It is passed to every
		/// ImageVary built by GetRenderResultImage and RenderOriginalImage.
		/// </summary>
		private bool _isLowResolution = true;

		/// <summary>
		/// Only affects the Main processing type: the first completed render builds bitmaps for the
		/// current and original images, then this is cleared so later renders skip that step.
		/// </summary>
		protected bool _firstRenderFitToScreen = true;

		/// <summary>
		/// Resolved from the container in the constructor; used only by the two ExportImage
		/// overloads.
		/// </summary>
		private readonly IImageWriterWrapper _imageWriter;
		/// <summary>
		/// Used only by ChangeCanvasSize to read the cached image size of each layer.
		/// </summary>
		private readonly IExifLoader _exifLoader;
		/// <summary>
		/// Built once in Init with the histogram and curves backgrounds from the settings. Set to
		/// null on dispose, so RenderHistograms then returns null.
		/// </summary>
		private HistogramWrapper _histogramWrapper;
		/// <summary>
		/// At most one controller is active, bound to the layer in its IdLayer. The brush methods
		/// do nothing while it is null. ResetBrush disposes it, while Dispose only drops the
		/// reference. Mask operations compare IdLayer with the requested layer to decide whether to
		/// reuse it.
		/// </summary>
		private BrushControllerWrapper _brushController;
		/// <summary>
		/// Constructed with this instance in Init. Dispose disposes it and sets it to null, after
		/// which the Enqueue methods do nothing and EnqueueOperationAsync returns null.
		/// </summary>
		private RenderQueueProcessing _queueProcessing;
		private IProcessingSettings _processingSettings;
		/// <summary>
		/// Zero means no layer is chosen: RenderMask and RenderGLMask return null when it is 0.
		/// </summary>
		private uint _idRenderMaskLayout; // ID слоя, маска которого должна рисоваться
		/// <summary>
		/// Set together with the layer id by SetRenderMask. When true, Render attaches a GL mask to
		/// the current image and clears the RenderMask flag in the result.
		/// </summary>
		protected bool _isRenderMask = false; // Нужно ли рисовать маску

		/// <summary>
		/// Raised by Render before the update-rectangle check, so it can fire for a render that
		/// then returns null without finishing.
		/// </summary>
		public Action<IRenderSetting> RenderStarted { get; set; }
		/// <summary>
		/// Raised only when Render reaches its end; StopProcessing and Dispose both clear it, so
		/// later renders notify nobody.
		/// </summary>
		public Action<IRenderResult> RenderFinished { get; set; }
		/// <summary>
		/// Raised from OnQueueStopped after IsProcessingStopped has been set to true.
		/// </summary>
		public Action<IProcessing> ProcessingStopped { get; set; }
		/// <summary>
		/// Not raised after dispose or for the BrushPreview processing type; see OnOperationFailed.
		/// </summary>
		public Action<IPropagateExceptionEventArgs<IDisposable>> OperationFailed { get; set; }

		/// <summary>
		/// A fresh value is assigned in Init for each instance.
		/// </summary>
		public Guid Guid { get; private set; }
		public bool IsProcessingStopped { get; private set; }
		
		public ProcessingTypeEnum ProcessingType { get; }

		/// <summary>
		/// Declared volatile, so each check in Render, the callbacks and the guarded setters reads
		/// the current value rather than a cached one.
		/// </summary>
		protected volatile bool _disposed; // исправляет ошибки доступа к методам отрисовки (основная отрисовка, гистограмма) после вызова Dispose
		/// <summary>
		/// Created in Init and set to null in Dispose; forwarding methods use ?. so they tolerate
		/// the null.
		/// </summary>
		protected ProcessorWrapper ProcessorWrapper { get; private set; }
		#region Constructors

		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="Processing" />.
		/// </summary>
		/// <param name="processingType">Тип рендереа (горизонтальная миниатюра, превью или полноценный рендер)</param>
		/// <param name="processingSettings">Настройки рендера</param>
		/// <exception cref="ArgumentException">processingSettings - обязателен.</exception>
		public Processing(ProcessingTypeEnum processingType, IProcessingSettings processingSettings)
		{
			// Settings must be stored before Init runs, because Init reads the histogram and
			// curves backgrounds from them.
			_processingSettings = processingSettings.OrThrowIfNull(nameof(processingSettings));
			ProcessingType = processingType;
			// The services are resolved from the application container at construction time, not
			// per call.
			_imageWriter = ApplicationEnvironment.IOContainer.Instance.Resolve<IImageWriterWrapper>();
			_exifLoader = ApplicationEnvironment.IOContainer.Instance.Resolve<IExifLoader>();
			var resultFactory = ApplicationEnvironment.IOContainer.Instance.Resolve<IResultFactory>();
			var helper = ApplicationEnvironment.IOContainer.Instance.Resolve<IConvertImageHelper>();
			// Init creates ProcessorWrapper. Until it has run, every forwarding call would
			// silently do nothing.
			Init(resultFactory, helper);
		}

		/// <summary>
		/// The chained constructor runs first, so ProcessorWrapper already exists when the
		/// processor is handed to it; otherwise the ?. call would drop the processor.
		/// </summary>
		public Processing(MiplImageProcessor miplProcessor, ProcessingTypeEnum processingType, IProcessingSettings processingSettings) : this(processingType, processingSettings)
		{
			SetMiplImageProcessor(miplProcessor);
		}
		#endregion

		#region Public

		/// <summary>
		/// Returns null once the instance is disposed, because the wrapper is gone.
		/// </summary>
		public MiplImageProcessor CopyMiplImageProcessor()
		{
			return ProcessorWrapper?.GetCopyImageProcessor();
		}

		public MiplImageProcessor CopyMiplImageProcessorForPreview(List<string> noRenderEffectsNames)
		{
			return ProcessorWrapper?.GetCopyProcessorForPreview(noRenderEffectsNames);
		}

		public void SetMiplProcessor(MiplImageProcessor processor)
		{
			ProcessorWrapper?.SetMiplProcessor(processor);
		}

		public void SetRenderMask(uint idLayout, bool isRenderMask)
		{
			_idRenderMaskLayout = idLayout; 
			_isRenderMask = isRenderMask;
		}

		public List<IMiplParameter> GetEffectParameters(uint idLayer, uint idEffect)
		{
			return ProcessorWrapper?.GetEffectParameters(idLayer, idEffect);
		}
		public void SetEffectParameter(uint idLayer, uint idEffect, string nameParameter, float value)
		{
			ProcessorWrapper?.SetParameterValue(idLayer, idEffect, nameParameter, value);
		}

		public void SetParameterOptionalData(uint idLayer, uint idEffect, string nameParameter, object optionalData)
		{
			ProcessorWrapper?.SetParameterOptionalData(idLayer, idEffect, nameParameter, optionalData);
		}

		public void SetEffectContext(Dictionary<uint, IMiplImage> pairs)
		{
			ProcessorWrapper?.SetEffectContext(pairs);
		}

		public void AddAdjustmentLayer(uint idLayer)
		{
			ProcessorWrapper?.AddAdjustmentLayer(idLayer);
		}

		public void AddAdjustmentLayer(uint idLayer, uint insertAfterId)
		{
			ProcessorWrapper?.AddAdjustmentLayer(idLayer, insertAfterId);
		}

		public void AddImageLayer(IMiplImage miplImage, uint idLayer)
		{
            ProcessorWrapper?.AddImageLayer(miplImage, idLayer);
		}

		public void SetImageAsOriginal(MiplImageData miplImageData)
		{
            ProcessorWrapper?.SetImageAsOriginal(miplImageData);
		}

		public void AddImageLayer(IMiplImage miplImage, uint idLayer, AddLayerParameters parameters)
		{
            ProcessorWrapper?.AddImageLayer(miplImage, idLayer, parameters);
		}

		public void SetImageMappingMode(uint layerId, ImageMappingModes imageMappingMode, bool ignoreRotation)
		{
			ProcessorWrapper?.SetImageMappingMode(layerId, imageMappingMode, ignoreRotation);
		}

		public void AddFilterLayerFirstChild(uint idParentLayer, uint idLayer)
		{
			ProcessorWrapper?.AddFilterLayerFirstChild(idParentLayer, idLayer);
		}

		public void AddFilterLayer(uint idParentLayer, uint idLayer)
		{
			ProcessorWrapper?.AddFilterLayer(idParentLayer, idLayer);
		}

		public void RemoveLayer(uint idLayer)
		{
			ProcessorWrapper?.RemoveLayer(idLayer);
		}

		public void RemoveAllAboveLayer(uint idLayer)
		{
			ProcessorWrapper?.RemoveAllAboveLayer(idLayer);
		}

		public void RemoveFilter(uint idFilter)
		{
			ProcessorWrapper?.RemoveFilter(idFilter);
		}

		public void RemoveEffect(uint layoutID, uint effectID)
		{
			ProcessorWrapper?.RemoveEffect(layoutID, effectID);
		}

        public void MoveFilter(uint idFilter, uint idMovedOver)
		{
            ProcessorWrapper?.MoveFilter(idFilter, idMovedOver);
		}

        public void MoveLayer(uint idLayer, uint idMovedOver)
		{
            ProcessorWrapper?.MoveLayer(idLayer, idMovedOver);
        }

        public int GetLayerPosition(uint idLayer)
		{
            // -1 is returned when there is no wrapper, for example after Dispose.
            return ProcessorWrapper?.GetLayerPosition(idLayer) ?? -1;
        }

        public void ResetFilterParameters(uint idFilter)
        {
			ProcessorWrapper?.ResetParametersValues(idFilter);
        }

        public void AddEffect(IMiplImage image, uint idLayer, uint idEffect, string nameEffect)
        {
            ProcessorWrapper?.AddEffect(image, idLayer, idEffect, nameEffect);
        }

        /// <summary>
        /// A null crop clears the crop description. Otherwise the angle is narrowed from its source
        /// type to float and copied, with the location and size, into a CropSettingWrapper.
        /// </summary>
        public void SetCropDescription(ICropAdjustment cropAdjustment)
		{
			if (cropAdjustment == null)
			{
                ProcessorWrapper?.SetCropDescription(null);
				return;
			}

			var cropWrapper = new CropSettingWrapper
			{
				CropAngle = (float)cropAdjustment.CropAngle,
				CropLocation = cropAdjustment.CropLocation,
				CropSize = cropAdjustment.CropSize
			};

            ProcessorWrapper?.SetCropDescription(cropWrapper);
		}
		
		public void CreateMiplBrushController(uint idLayer)
		{
            // Replaces the field the brush methods below act on; if the wrapper is gone, the field
            // becomes null.
            _brushController = ProcessorWrapper?.CreateBrushController(idLayer);
		}

		public void CreateMiplBrushController(uint idLayer, BrushSettingWrapper settings)
		{
			_brushController = ProcessorWrapper?.CreateBrushController(idLayer, settings);
		}

		/// <summary>
		/// Empty when there is no brush controller or no wrapper; otherwise returns the changed
		/// region of the controller's layer.
		/// </summary>
		public Rectangle GetUpdateRect()
		{
			if (_brushController == null) return Rectangle.Empty;
            return ProcessorWrapper?.GetUpdateRect(_brushController.IdLayer) ?? Rectangle.Empty;
		}
		/// <summary>
		/// This and the brush calls that follow apply only to the current controller and do nothing
		/// without one.
		/// </summary>
		public void SetBrushSetting(BrushSettingWrapper brushSetting)
		{
			_brushController?.SetBrushSetting(brushSetting);
		}
		public void SetMaskSetting(MaskSettingWrapper maskSetting)
		{
			_brushController?.SetMaskSetting(maskSetting);
		}

		public void ForceDensityFeatherApplying()
		{
			_brushController?.ForceDensityFeatherApplying();
		}

		public void SetBrushMode(BrushModeEnum brushMode)
		{
			_brushController?.SetBrushMode(brushMode);
		}

		public void StartBrush()
		{
			_brushController?.StartStroke();
		}

		public void FinishBrush()
		{
			_brushController?.FinishStroke();
		}

		public void CancelBrush()
		{
			_brushController?.CancelStroke();
		}

		public void Stroke(Point point)
		{
			_brushController?.Stroke(point);
		}

		/// <summary>
		/// Disposes the controller and clears the field. SetMask and PasteMask call this to drop
		/// the controller before the layer's mask is replaced.
		/// </summary>
		public void ResetBrush()
		{
			_brushController?.Dispose();
			_brushController = null;
		}

		/// <summary>
		/// Reuses the active controller when it is bound to layerID; IsNeedCreateNewBrushController
		/// finishes its stroke first. Otherwise a temporary controller is created and disposed
		/// after the clear, so _brushController is left unchanged. Example: with the active
		/// controller on layer 3, ClearMask(5) creates a controller for 5, clears, disposes it, and
		/// the layer-3 controller stays.
		/// </summary>
		public void ClearMask(uint layerID)
		{
			var brushController = _brushController;
			bool isNeedCreateNewBrushController = IsNeedCreateNewBrushController(layerID);

			if (isNeedCreateNewBrushController)
			{
                brushController = ProcessorWrapper?.CreateBrushController(layerID);
			}

			brushController?.ClearMask();

			if (isNeedCreateNewBrushController) brushController?.Dispose();
		}

		/// <summary>
		/// Follows the same reuse-or-temporary-controller steps as ClearMask, filling instead of
		/// clearing.
		/// </summary>
		public void FillMask(uint layerID)
		{
			var brushController = _brushController;
			bool isNeedCreateNewBrushController = IsNeedCreateNewBrushController(layerID);

			if (isNeedCreateNewBrushController)
			{
                brushController = ProcessorWrapper?.CreateBrushController(layerID);
			}

			brushController?.FillMask();

			if (isNeedCreateNewBrushController) brushController?.Dispose();
		}

		public void CreateMaskWithSize(uint layerID, float value)
		{
            ProcessorWrapper?.CreateMaskWithSize(layerID, value);
		}

		public void RemoveMask(uint layerID)
		{
            ProcessorWrapper?.RemoveMask(layerID);
		}

		public List<byte> GetMask(uint layerID)
		{
            return ProcessorWrapper?.GetMask(layerID);
		}

		public MiplMaskEmptyParameters GetMaskEmptyParameters(uint layerID)
		{
			return ProcessorWrapper?.GetMaskEmptyParameters(layerID);
		}

		/// <summary>
		/// If the active controller is on this layer, its brush setting is saved and the controller
		/// disposed. The mask is then replaced and a new controller is created with the saved
		/// setting. A controller on another layer is left untouched.
		/// </summary>
		public void SetMask(uint layerID, List<byte> compressedMask)
		{
			bool isNeedRecreateBrushControllerCurrent = false;
			BrushSettingWrapper settingWrapper = null;

			if (_brushController != null && _brushController.IdLayer == layerID)
			{
				settingWrapper = _brushController?.GetBrushSetting();
				ResetBrush();
				isNeedRecreateBrushControllerCurrent = true;
			}

            ProcessorWrapper?.SetMask(layerID, compressedMask);

			if (isNeedRecreateBrushControllerCurrent)
			{
				CreateMiplBrushController(layerID, settingWrapper);
			}
		}

		public void ApplyLinearGradient(LinearGradientSettingWrapper setting, bool isPreview)
		{
			_brushController?.ApplyLinearGradient(setting, isPreview);
		}

		public void ApplyRadialGradient(RadialGradientSettingWrapper setting, bool isPreview)
		{
			_brushController?.ApplyRadialGradient(setting, isPreview);
		}

		public void SetBrushImageOrientation(ImageOrientationEnum imageOrientation)
		{
			_brushController?.SetBrushImageOrientation(imageOrientation);
		}

		/// <summary>
		/// Follows the same reuse-or-temporary-controller steps as ClearMask.
		/// </summary>
		public void InvertMask(uint layerID)
		{
			var brushController = _brushController;
			bool isNeedCreateNewBrushController = IsNeedCreateNewBrushController(layerID);

			if (isNeedCreateNewBrushController)
			{
                brushController = ProcessorWrapper?.CreateBrushController(layerID);
			}

			brushController?.InvertMask();

			if (isNeedCreateNewBrushController) brushController?.Dispose();
		}

		/// <summary>
		/// Follows the same save, reset, replace and recreate order as SetMask, using the wrapper's
		/// pasted mask.
		/// </summary>
		public void PasteMask(uint layerID)
		{
			bool isNeedRecreateBrushControllerCurrent = false;
			BrushSettingWrapper settingWrapper = null;

			if (_brushController != null && _brushController.IdLayer == layerID)
			{
				settingWrapper = _brushController.GetBrushSetting();
				ResetBrush();
				isNeedRecreateBrushControllerCurrent = true;
			}

            ProcessorWrapper?.PasteMask(layerID);

			if (isNeedRecreateBrushControllerCurrent)
			{
				CreateMiplBrushController(layerID, settingWrapper);
			}
		}

		public void CopyMask(uint layerID)
		{
            ProcessorWrapper?.CopyMask(layerID);
		}

		/// <summary>
		/// This and the following layer queries return false when there is no wrapper.
		/// </summary>
		public bool IsLayerEnabled(uint idLayer)
		{
            return ProcessorWrapper?.IsLayerEnabled(idLayer) ?? false;
		}

        public bool IsLayerNeedBlend(uint idLayer)
        {
            return ProcessorWrapper?.IsLayerNeedBlend(idLayer) ?? false;
        }

        public bool IsLayerHasSky(uint idLayer)
        {
            return ProcessorWrapper?.IsLayerHasSky(idLayer) ?? false;
        }

        public bool IsLayerHasSkin(uint idLayer)
        {
            return ProcessorWrapper?.IsLayerHasSkin(idLayer) ?? false;
        }

        public bool IsLayerHasPortrait(uint idLayer)
        {
            return ProcessorWrapper?.IsLayerHasPortrait(idLayer) ?? false;
        }

		public void SetLayerEnabled(uint idLayer, bool enabled)
		{
			ProcessorWrapper?.SetLayerEnabled(idLayer, enabled);
		}

		/// <summary>
		/// 0 is returned when there is no wrapper.
		/// </summary>
		public uint GetLayerLevel(uint idLayer)
		{
            return ProcessorWrapper?.GetLayerLevel(idLayer) ?? 0;
		}

        public float GetLayerOpacity(uint idLayer)
        {
            return ProcessorWrapper?.GetLayerOpacity(idLayer) ?? 0;
        }

        public void SetBlendMode(uint layerID, MiplBlendMode blendMode)
        {
            ProcessorWrapper?.SetBlendMode(layerID, blendMode);
        }

        public void SetImageOrientation(ImageOrientationEnum imageOrientationEnum)
		{
			ProcessorWrapper?.SetImageOrientation(imageOrientationEnum);
		}

		public void ClearCache()
		{
			ProcessorWrapper?.FullClear();
		}

		/// <summary>
		/// Only the Background image is flipped or rotated through FlipRotateHelper; the Foreground
		/// is returned as the wrapper produced it. The result is null after dispose.
		/// </summary>
		public TransformImages PrepareTransform(uint layerID, ImageProcessorSettingsWrapper foregroundSettings, ImageProcessorSettingsWrapper backgroundSettings, FlipRotate.FlipRotateInfo flipRotateInfo)
		{
			var transformImages = ProcessorWrapper?.PrepareTransform(layerID, foregroundSettings, backgroundSettings);

			if (transformImages != null)
			{
				transformImages.Background.SetResult(FlipRotateHelper.ApplyFlipRotateTransform(transformImages.Background.GetData(), flipRotateInfo));
			}

			return transformImages;
		}

		/// <summary>
		/// FullClear, the same call ClearCache makes, runs right after the new matrix is set, so
		/// the next render starts from a cleared state.
		/// </summary>
		public void SetTransformMatrix(uint layerID, AffineTransformWrapper affineTransform)
		{
			ProcessorWrapper?.SetTransformMatrix(layerID, affineTransform);
			ProcessorWrapper?.FullClear();
		}

		public Matrix? GetTransformMatrix(uint layerID, bool matrixForDoc)
		{
			return ProcessorWrapper?.GetTransformMatrix(layerID, matrixForDoc);
		}

		public void ShowMaskLayerInResult(uint layerID)
		{
			ProcessorWrapper?.SetShowMaskLayer(layerID);
		}

		public void SetLayerOpacity(uint idLayer, float opacity)
		{
			ProcessorWrapper?.SetLayerOpacity(idLayer, opacity);
		}

		public void SetFiltersAmount(uint idLayer, float amount)
		{
			ProcessorWrapper?.SetFiltersAmount(idLayer, amount);
		}

		/// <summary>
		/// Returns null when the wrapper has no thumbnail data. Otherwise the data is flipped or
		/// rotated, then frozen when possible; a frozen WPF object is read-only and can be used
		/// from other threads.
		/// </summary>
		public BitmapSource GetMaskThumbnail(uint idLayer, FlipRotate.FlipRotateInfo flipRotateInfo)
		{
			var source = ProcessorWrapper?.GetMaskThumbnailData(idLayer);
			if (source == null) return null;
			source = FlipRotateHelper.ApplyFlipRotateTransform(source, flipRotateInfo);
			if (source.CanFreeze) source.Freeze();
            
			return source;
		}

		public IMiplImage PrepareErase()
		{
			return ProcessorWrapper?.PrepareErase();
		}

		public IMiplImage PrepareErase(Rectangle imageProcessingRect, Size imageResultSize, bool applyCrop)
		{
			return ProcessorWrapper?.PrepareErase(imageProcessingRect, imageResultSize, applyCrop);
		}

		public IMiplImage Erase(uint operateOnLayerID, ImageInpaintMethodEnum method, ImageInpaintProgressDelegate progress = null)
		{
			return ProcessorWrapper?.Erase(operateOnLayerID, method, progress);
		}

		public IMiplImage PrepareCloneAndStamp()
		{
			return ProcessorWrapper?.PrepareCloneAndStamp();
		}

		public IMiplImage PrepareCloneAndStamp(Rectangle imageProcessingRect, Size imageResultSize, bool applyCrop)
		{
			return ProcessorWrapper?.PrepareCloneAndStamp(imageProcessingRect, imageResultSize, applyCrop);
		}

		public IMiplMaskImage GetLuminosityMask()
		{
			return ProcessorWrapper?.GetLuminosityMask();
		}

		/// <summary>
		/// Uses the same save, reset, replace and recreate order as the compressed-mask overload.
		/// </summary>
		public void SetMask(uint layerID, IMiplMaskImage mask)
		{
			bool isNeedRecreateBrushControllerCurrent = false;
			BrushSettingWrapper settingWrapper = null;

			if (_brushController != null && _brushController.IdLayer == layerID)
			{
				settingWrapper = _brushController.GetBrushSetting();
				ResetBrush();
				isNeedRecreateBrushControllerCurrent = true;
			}

			ProcessorWrapper?.SetMask(layerID, mask);

			if (isNeedRecreateBrushControllerCurrent)
			{
				CreateMiplBrushController(layerID, settingWrapper);
			}
		}

		#endregion

		#region Private

		/// <summary>
		/// Order: a new Guid, the histogram wrapper, the render queue with its stop and failure
		/// handlers, then the processor wrapper and the resolution flag.
		/// </summary>
		private void Init(IResultFactory resultFactory, IConvertImageHelper helper)
		{
			Guid = Guid.NewGuid();
			_histogramWrapper = new HistogramWrapper(resultFactory, helper, _processingSettings.HistogramBackground, _processingSettings.CurvesBackground);

			_queueProcessing = new RenderQueueProcessing(this);
			_queueProcessing.QueueStopped += OnQueueStopped;
			_queueProcessing.OperationFailed += OnOperationFailed;
			ProcessorWrapper = new ProcessorWrapper(resultFactory, helper);
			_isLowResolution = false;
			// Any processing type other than Low leaves _isLowResolution false.
			if (ProcessingType == ProcessingTypeEnum.Low)
			{
				_isLowResolution = true;
			}
		}

		/// <summary>
		/// Failures are dropped once disposed and for BrushPreview processing. Otherwise they are
		/// wrapped with this instance as the model.
		/// </summary>
		private void OnOperationFailed(Exception error)
		{
			if (_disposed) return;
			if (ProcessingType == ProcessingTypeEnum.BrushPreview) return;
			OperationFailed?.Invoke(new PropagateProcessingExceptionEventArgs { Exception = error, Model = this });
		}

		#endregion

		/// <summary>
		/// Returns null in each of these cases: the NoRender flag is set; a partial render has an
		/// empty update rectangle; processing reports failure; or the abort or disposed flag is
		/// seen at any checkpoint. Only a full pass raises RenderFinished and returns the result.
		/// </summary>
		public virtual IRenderResult Render(long operationID, RenderSetting renderSettings)
		{
			//Если только обновление размеров, рендерить ничего не нужно
			if (renderSettings.ProcessingRender.HasFlag(ProcessingRenderEnum.NoRender))
			{
				return null;
			}

			// Abortability comes from the settings, and the abort flag is reset, so an abort aimed
			// at an earlier render does not cancel this one.
			_canAbortRendering = renderSettings.GetIsRenderAbortable();
			_isRenderAborted = false;
			using (new MiplScopeProfiler("MiplRender"))
			{
				RaiseRenderStarted(renderSettings);
				var result = new RenderResult(operationID);
				result.ProcessingType = ProcessingType;
				result.ProcessingRender = renderSettings.ProcessingRender;
				var imageProcessorSettings = renderSettings.ImageProcessorSettings;

				var updateRect = GetUpdateRect(renderSettings);
				// FinalRect is written into the settings object itself;
				// IsNeedRenderCheckUpdateRect reads it back on the next line.
				imageProcessorSettings.FinalRect = updateRect;

				if (!IsNeedRenderCheckUpdateRect(renderSettings)) return null;

				//Запуск рендера
				bool processed = RenderImage(imageProcessorSettings);
				// Abort and dispose are checked after each stage that can take time, so a stopped
				// render ends with null instead of a partial result.
				if (!processed || _isRenderAborted || _disposed) return null;

				// Once the main processing has finished, GetCanAbortRendering reports false,
				// although AbortProcessing still sets the flag that the later checks read.
				_canAbortRendering = false;

				//Получение изображения GLImage
				result.ImageCurrent = GetRenderResultImage(imageProcessorSettings.ProcessingROI, imageProcessorSettings.FinalRect, renderSettings.ImageResultSize, renderSettings.FlipRotateInfo);
				if (_isRenderAborted || _disposed) return null;

				//Получение оригинального изоюражения GLImage
				using (new MiplScopeProfiler("RenderOriginalImage"))
				{
					if (renderSettings.ProcessingRender.HasFlag(ProcessingRenderEnum.RenderOriginal))
					{
						result.ImageOriginal = RenderOriginalImage(imageProcessorSettings.ProcessingROI, imageProcessorSettings.ProcessingSize, renderSettings.FlipRotateInfo);
					}
				}
				if (_isRenderAborted || _disposed) return null;

				//Гистограммы
				using (new MiplScopeProfiler("RenderHistogram"))
				{
					if (renderSettings.ProcessingRender.HasFlag(ProcessingRenderEnum.RenderHistogram))
					{
						result.HistogramImages = RenderHistograms();
					}
				}
				if (_isRenderAborted || _disposed) return null;

				if (_isRenderMask)
				{
                    using (new MiplScopeProfiler("RenderMask"))
                    {
						// The result's RenderMask flag is cleared while the GL mask is attached to
						// the current image.
						result.ProcessingRender &= ~ProcessingRenderEnum.RenderMask; // Отменяем флаг отрисовки маски
						result.ImageCurrent.GLImageMask = RenderGLMask(imageProcessorSettings.ProcessingROI, imageProcessorSettings.FinalRect);
						result.ImageCurrent.IsMaskRender = true;
                    }
                }

				// Only the first completed Main render builds bitmaps here; later renders leave
				// CreateBitmap to whoever consumes the result.
				if (ProcessingType == ProcessingTypeEnum.Main && _firstRenderFitToScreen)
				{
					using (new MiplScopeProfiler("RenderBitmapSourceForFitToScreen"))
					{
						result.ImageCurrent?.CreateBitmap();
						result.ImageOriginal?.CreateBitmap();
						_firstRenderFitToScreen = false;
					}
				}

				using (new MiplScopeProfiler("RaiseRenderFinished"))
				{
					RaiseRenderFinished(result);
				}

				return result;
			}
		}

		 /// <summary>
		 /// Without the RenderCurrentPart flag the result is Empty. With it, an empty brush
		 /// rectangle returns Empty at once. When the flags equal RenderCurrentPart exactly and a
		 /// brush controller exists, the wrapper maps the rectangle for the controller's layer.
		 /// Example: brush rect (10,10,50,50) on layer 2 goes to GetUpdatedRect(2, rect, ROI,
		 /// size). With RenderCurrentPart combined with RenderHistogram, the equality fails and the
		 /// brush rectangle is returned unmapped.
		 /// </summary>
		 protected Rectangle GetUpdateRect(RenderSetting renderSettings)
		 {
			 var updateRect = Rectangle.Empty;
			 if (renderSettings.ProcessingRender.HasFlag(ProcessingRenderEnum.RenderCurrentPart))
			 {
				 updateRect = GetUpdateRect();
				 if (updateRect == Rectangle.Empty) return updateRect;
			 }

			 return _brushController != null && renderSettings.ProcessingRender == ProcessingRenderEnum.RenderCurrentPart
				 ? ProcessorWrapper?.GetUpdatedRect(_brushController.IdLayer, updateRect, renderSettings.ImageProcessorSettings.ProcessingROI, renderSettings.ImageProcessorSettings.ProcessingSize) ?? Rectangle.Empty
                 : updateRect;
		 }

		/// <summary>
		/// True for any render that is not partial. A partial render goes ahead only if FinalRect
		/// is non-empty: RenderCurrentPart with FinalRect Empty gives false.
		/// </summary>
		protected bool IsNeedRenderCheckUpdateRect(RenderSetting renderSettings)
		{
			return !renderSettings.ProcessingRender.HasFlag(ProcessingRenderEnum.RenderCurrentPart) || renderSettings.ImageProcessorSettings.FinalRect != Rectangle.Empty;
		}
        public void EnqueueOperations(IEnumerable<ProcessingOperation> operations)
        {
            _queueProcessing?.Enqueue(operations);
        }

        internal void SetMiplImageProcessor(MiplImageProcessor processor)
        {
            ProcessorWrapper?.SetMiplImageProcessor(processor);
        }

        public void EnqueueOperation(ProcessingOperation operation)
        {
            _queueProcessing?.Enqueue(operation);
        }

        /// <summary>
        /// Returns null instead of a task once the queue has been disposed.
        /// </summary>
        public Task<T> EnqueueOperationAsync<T>(ProcessingOperationWaitable<T> operation)
        {
			return _queueProcessing?.Enqueue(operation);
        }

        /// <summary>
        /// True when there is no controller or it is bound to another layer. When it returns false
        /// it has already finished the active stroke, so callers can reuse the controller.
        /// </summary>
        private bool IsNeedCreateNewBrushController(uint layerID)
		{
			if (_brushController == null) return true;

			if (_brushController.IdLayer != layerID) return true;

			_brushController.FinishStroke();

			return false;
		}

		protected void RaiseRenderStarted(IRenderSetting setting)
		{
			RenderStarted?.Invoke(setting);
		}

		protected void RaiseRenderFinished(IRenderResult result)
		{
			RenderFinished?.Invoke(result);
		}

		/// <summary>
		/// Histograms are built from the last result image of the wrapper; null after dispose.
		/// </summary>
		protected HistogramImages RenderHistograms()
		{
			var image = ProcessorWrapper?.GetLastResultMiplImage();
            return _histogramWrapper?.GenerateHistograms(image);
		}

		/// <summary>
		/// Returns false when the wrapper is gone, which makes Render return null.
		/// </summary>
		protected bool RenderImage(ImageProcessorSettingsWrapper imageProcessorSettings)
		{
            return ProcessorWrapper?.StartProcessing(imageProcessorSettings) ?? false;
		}

		/// <summary>
		/// The profiler begin and end calls must stay balanced: the outer RenderResultGLImage
		/// section wraps the two inner sections.
		/// </summary>
		protected ImageVary GetRenderResultImage(Rectangle imageProcessingRect, Rectangle imageUpdateRect, Size resultSize, FlipRotate.FlipRotateInfo flipRotateInfo)
		{
            MiplProfiler.ProfileBegin("RenderResultGLImage");
            var image = new ImageVary(imageProcessingRect, imageUpdateRect, flipRotateInfo, _isLowResolution);
            MiplProfiler.ProfileBegin("GetResultGLImage");
            var glImage = ProcessorWrapper?.GetResultGLImage(resultSize);
            MiplProfiler.ProfileEnd();
            image.GLImage = glImage;
            image.ResultSize = resultSize;
            MiplProfiler.ProfileBegin("GetLastResultMiplImageData");
            image.MiplImage = ProcessorWrapper?.GetLastResultMiplImageData();
            MiplProfiler.ProfileEnd();
            MiplProfiler.ProfileEnd();
			return image;
		}

		/// <summary>
		/// The update rectangle is Empty, and the image is fetched at the processing ROI and
		/// processing size rather than at the result size.
		/// </summary>
		protected ImageVary RenderOriginalImage(Rectangle imageRect, Size imageSize, FlipRotate.FlipRotateInfo flipRotateInfo)
		{
			var image = new ImageVary(imageRect, Rectangle.Empty, flipRotateInfo, _isLowResolution);
			using (new MiplScopeProfiler("GetOriginalGLImage"))
			{
				image.GLImage = ProcessorWrapper?.GetOriginalGLImage(imageRect, imageSize);
            }
			using (new MiplScopeProfiler("GetOriginalMiplImageData"))
			{
				image.MiplImage = ProcessorWrapper?.GetOriginalMiplImageData();
			}

			return image;
		}

		/// <summary>
		/// Returns null when no mask layer is set, or when a brush controller is active on a
		/// different layer. With no controller, or one on the mask layer, the mask values for
		/// finalRect are fetched.
		/// </summary>
		private float[][] RenderMask(Rectangle imageRect, Rectangle finalRect)
		{
			if (_idRenderMaskLayout == 0) return null; // Не был достугнут порог использования - маска не рисуется

            if (_brushController != null && _brushController.IdLayer != _idRenderMaskLayout) return null; // Используется режим кисти - маска не рисуется

            return ProcessorWrapper?.GetMask(_idRenderMaskLayout, finalRect);
		}

		/// <summary>
		/// Same conditions as RenderMask. Example: with the mask layer 4 and the brush on 4, the GL
		/// mask is returned; with the brush on 7, null is returned.
		/// </summary>
		protected MiplGLImageMask RenderGLMask(Rectangle imageRect, Rectangle finalRect)
		{
			if (_idRenderMaskLayout == 0) return null; // Не был достугнут порог использования - маска не рисуется

			if (_brushController != null && _brushController.IdLayer != _idRenderMaskLayout) return null; // Используется режим кисти - маска не рисуется
			
			return ProcessorWrapper?.GetGLMask(_idRenderMaskLayout, finalRect);
		}

		public void SetShowColdPixels(bool show)
		{
			ProcessorWrapper?.SetShowColdPixels(show);
		}

		public void SetShowHotPixels(bool show)
		{
			ProcessorWrapper?.SetShowHotPixels(show);
		}

		/// <summary>
		/// Экспортирует изображение в файл.
		/// </summary>
		/// <param name="parameters">Параметры экспорта.</param>
		/// <param name="imageProcessorSettings">Настройки обработки изображения.</param>
		public void ExportImage(MiplExportParameters parameters, ImageProcessorSettingsWrapper imageProcessorSettings)
		{
			// The export renders, writes, clears the wrapper and then disposes this instance, so
			// every later call on it is a no-op.
			var resultMiplImage = ProcessorWrapper?.GetExportImage(imageProcessorSettings);
			_imageWriter.WriteImageToFile(resultMiplImage, parameters);
			// Отрисовка закончена, мы больше не будем использовать в данном объекте подготовленной к отрисовке сцены
			ProcessorWrapper?.FullClear();
			Dispose();
		}

		/// <summary>
		/// Экпортирует изображения в файл со слоями
		/// </summary>
		/// <param name="parameters">Параметры экспорта.</param>
		/// <param name="imageProcessorSettings">Настройки обработки изображения.</param>
		/// <param name="layers">Слои.</param>
		public void ExportImage(MiplExportParameters parameters, ImageProcessorSettingsWrapper imageProcessorSettings, List<ILayer> layers)
		{
			// Every layer after the first is hidden, then layers are raised to full opacity one at
			// a time, capturing an export after each. Example: with layers A, B and C, the images
			// show A, then A+B, then A+B+C. Original opacities are restored before all images are
			// written in one call.
			List<IMiplImage> miplImages = new List<IMiplImage>();

			foreach (ILayer layer in layers.Skip(1))
			{
				SetLayerOpacity(layer.ID, 0);
			}

			foreach (ILayer layer in layers)
			{
				// The first layer is set to 1 here as well, so the first image uses full opacity
				// whatever its stored value was.
				SetLayerOpacity(layer.ID, 1);

				IMiplImage image = ProcessorWrapper?.GetExportImage(imageProcessorSettings);
				if (image != null) miplImages.Add(image);
			}

			foreach (ILayer layer in layers)
			{
				SetLayerOpacity(layer.ID, (float)layer.Opacity);
			}

			_imageWriter.WriteImageToFile(miplImages, parameters);

			// Отрисовка закончена, мы больше не будем использовать в данном объекте подготовленной к отрисовке сцены
			ProcessorWrapper?.FullClear();
			Dispose();
		}

		/// <summary>
		/// Builds full-quality export settings with crop applied and no cache, covering the given
		/// size from the origin; an empty FinalRect is passed.
		/// </summary>
		public IMiplImage GetCurrentImage(Size size)
		{
			ImageProcessorSettingsWrapper imageProcessorSettingsWrapper = new ImageProcessorSettingsWrapper();
			imageProcessorSettingsWrapper.ProcessingROI = new Rectangle(System.Drawing.Point.Empty, size);
			imageProcessorSettingsWrapper.ProcessingSize = size;
			imageProcessorSettingsWrapper.FinalRect = Rectangle.Empty;
			imageProcessorSettingsWrapper.IsApplyCrop = true;
			imageProcessorSettingsWrapper.IsExportMode = true;
			imageProcessorSettingsWrapper.IsLensCorrectionPreview = false;
			imageProcessorSettingsWrapper.IsPreviewQuality = false;
			imageProcessorSettingsWrapper.IsUseCache = false;

			return ProcessorWrapper?.GetExportImage(imageProcessorSettingsWrapper);
		}

		/// <summary>
		/// Uses the render setting's processor settings unchanged, including its FinalRect and
		/// quality flags.
		/// </summary>
		public IMiplImage GetCurrentImage(RenderSetting renderSetting)
		{
            return ProcessorWrapper?.GetExportImage(renderSetting.ImageProcessorSettings);
        }

		public IMiplImage GetCurrentCroppedImage()
		{
			var imageProcessorSettingsWrapper = new ImageProcessorSettingsWrapper();
			// Without a crop description the size is Size.Empty, which gives a zero-sized ROI.
			var cropSize = ProcessorWrapper?.GetCropDescription()?.CropSize ?? Size.Empty;

			imageProcessorSettingsWrapper.ProcessingROI = new Rectangle(System.Drawing.Point.Empty, cropSize);
			imageProcessorSettingsWrapper.ProcessingSize = cropSize;
			imageProcessorSettingsWrapper.FinalRect = Rectangle.Empty;
			imageProcessorSettingsWrapper.IsApplyCrop = true;
			imageProcessorSettingsWrapper.IsExportMode = true;
			imageProcessorSettingsWrapper.IsLensCorrectionPreview = false;
			imageProcessorSettingsWrapper.IsPreviewQuality = false;
			imageProcessorSettingsWrapper.IsUseCache = false;

			return ProcessorWrapper?.GetExportImage(imageProcessorSettingsWrapper);
		}

        public void SetLayerNeedReblend(uint layerID)
		{
			// Calls arriving after Dispose return at once.
			if (_disposed)
			{
				return;
			}

            ProcessorWrapper?.SetLayerNeedReblend(layerID);
        }

        public void SetMiplImageProcessorUpdateCallback(Action action)
		{
			if (_disposed)
			{
				return;
			}

            ProcessorWrapper?.SetUpdateCallback(action);
        }

        /// <summary>
        /// True only from the start of a Render whose settings allow aborting until its main
        /// processing finishes.
        /// </summary>
        protected volatile bool _canAbortRendering;
		protected volatile bool _isRenderAborted;
		public bool GetCanAbortRendering() => _canAbortRendering;

		/// <summary>
		/// Setting the flag makes Render return null at its next checkpoint, in addition to asking
		/// the wrapper to stop.
		/// </summary>
		public void AbortProcessing()
		{
			_isRenderAborted = true;
			ProcessorWrapper?.AbortProcessing();
		}

		/// <summary>
		/// Each layer gets a scale of cached image size divided by source image size. Base,
		/// adjustment and synthetic-texture layers get PointF.Empty instead. Example: a cached size
		/// of 1000x500 over a source size of 2000x1000 gives (0.5, 0.5). A duplicate layer ID makes
		/// Dictionary.Add throw. A zero source dimension gives an infinite or NaN float rather than
		/// an exception.
		/// </summary>
		public void ChangeCanvasSize(Size oldCanvasSize, List<ILayer> layers)
		{
			var baseLayerScales = new Dictionary<uint, PointF>();
			for (int i = 0; i < layers.Count; i++)
			{
				ILayer layer = layers[i];

				if (layer.IsBaseLayer || layer.LayerType == LayerTypeEnum.Adjustment || layer.GetIsSyntheticTexture())
				{
					baseLayerScales.Add(layer.ID, PointF.Empty);
					continue;
				}

				var cachedFileSize = _exifLoader.GetImageSize(layer.CacheNameImageFile);
				// The cast throws InvalidCastException if the layer's ImageSource is not an
				// IMiplImageData.
				var imageFileSize = ((IMiplImageData)layer.ImageSource).GetSize();
				var scale = new PointF(cachedFileSize.Width / (float)imageFileSize.Width, cachedFileSize.Height / (float)imageFileSize.Height);
				baseLayerScales.Add(layer.ID, scale);
			}

            ProcessorWrapper?.ChangeCanvasSize(oldCanvasSize, baseLayerScales);
        }

        #region IDisposable

        /// <summary>
        /// The standard dispose pattern; Dispose(bool) does the work, and finalization is
        /// suppressed.
        /// </summary>
        public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Aborts the current render and drops RenderFinished subscribers before stopping the
		/// queue. The queue later reports through QueueStopped, which reaches OnQueueStopped. The
		/// instance is not disposed.
		/// </summary>
		public void StopProcessing()
        {
            AbortProcessing();

			RenderFinished = null;
            _queueProcessing?.StopProcessing();
        }

        private void OnQueueStopped()
        {
            // The flag is set before the callback, so handlers already see IsProcessingStopped as
            // true.
            IsProcessingStopped = true;
            ProcessingStopped?.Invoke(this);
        }

        /// <summary>
        /// The _disposed flag is set first, so a second call returns at once. The queue is disposed
        /// before processing is aborted and the wrapper disposed. RenderStarted and RenderFinished
        /// are cleared.
        /// </summary>
        protected virtual void Dispose(bool disposing)
		{
			if (_disposed) return;
			_disposed = true;
            _queueProcessing?.Dispose();

			_brushController = null;
            ProcessorWrapper?.AbortProcessing();
			_processingSettings = null;
			_queueProcessing = null;
			RenderStarted = null;
			RenderFinished = null;

			//-- Освобождение ImageProcessor --//
            ProcessorWrapper?.Dispose();
			ProcessorWrapper = null;
			_histogramWrapper = null;
		}

		#endregion


		#region Clone&Stamp/Erase

        public virtual void SetCloneAndStampBrushSetting(BrushSettingWrapper brushSetting)
        {
            
        }

        public virtual void SetCloneAndStampBrushMode(BrushModeEnum brushMode)
        {
            
        }

        public virtual void PreviewCloneAndStamp(Point point)
        {
            
        }

        // The clone-and-stamp steps do nothing here; ProcessingCloneAndStamp carries them out.
        public virtual void CreateMiplCloneAndStampController(uint idLayer)
        {
        }

        public virtual void SetClonePoint(Point point)
        {
        }

        public virtual void SetStampPoint(Point point)
        {
        }

        public virtual void StartCloneAndStampBrush()
        {
        }

        public virtual void FinishCloneAndStampBrush()
        {
        }

        public virtual void CancelCloneAndStampBrush()
        {
        }

        public virtual void StrokeCloneAndStamp(Point point)
        {
        }

        public virtual void CancelPreviewCloneAndStamp()
        {
        }

        public virtual void ResetCloneAndStampBrush()
        {
        }

        /// <summary>
        /// The base class always returns null; callers get an image only from an overriding class.
        /// </summary>
        public virtual IMiplImage GetCloneAndStampFullResult()
        {
            return null;
        }

		public void SetOverlayPixelsType(OverlayPixelsTypeEnum pixelsType)
		{
			ProcessorWrapper.SetOverlayPixelsType(pixelsType);
		}
		#endregion
	}
}
