/*
 * Runs brush-based erasing on a separate erase processing pipeline that the processing manager
 * holds. InitAsync copies the current image into a new pipeline as an image layer with an
 * adjustment layer on top that carries the brush mask, then enters erase mode. Brush, mask and
 * stroke calls queue operations on that pipeline, and each call requests a brush-zoom render.
 * EraseAsync erases the masked area with the configured inpaint method and rebuilds the layer pair
 * from the result, and FreeResourcesAsync removes the layers and leaves erase mode. Layer IDs come
 * from the number generator and are recorded so they can be removed later.
 */
using Common.Core.Interfaces;
using Common.Core.Operations;
using Common.Core.Operations.Brush;
using Common.Core.Operations.Layers;
using Common.Core.Operations.Mask;
using Common.Core.Processing;
using Common.Infrastructure.Models.FlipRotate;
using MiplWrapper;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;

namespace Common.Core.Managers
{
    public class EraseManager
    {
        #region Fields
        private readonly IProcessingManager _processingManager;
        private readonly INumberGeneratorService _numberGenerator;
        private readonly IImageStorage _imageStorage;
        /// <summary>
        /// Created by InitAsync and handed to the processing manager as the erase mode target. It
        /// is null before that and again after FreeResourcesAsync, and
        /// CreateMiplBrushControllerAsync uses that null to decide whether to initialise.
        /// </summary>
        private ProcessingErase _eraseProcessing; 
        private readonly IEraseSettings _eraseSettingsHelper;
        /// <summary>
        /// IDs of the layers added to the erase pipeline, which FreeResourcesAsync and EraseAsync
        /// remove. InitAsync clears it, while EraseAsync only appends the new pair after removing
        /// the listed layers.
        /// </summary>
        private readonly List<uint> _eraseLayersList;
        private uint _currentImageLayerID;
        private uint _currentAdjustmentLayerID;
        /// <summary>
        /// Set by StartBrush and cleared by StopReceiveMask; StartReceiveMask does nothing while it
        /// is false.
        /// </summary>
        private bool _isShowMask = false;
        /// <summary>
        /// The adjustment layer carries the brush mask, and every brush and mask operation targets
        /// it; the ID changes whenever InitAsync or EraseAsync builds a new layer pair.
        /// </summary>
        public uint IDLayer => _currentAdjustmentLayerID;
        #endregion

        #region Constructors
        public EraseManager(IProcessingManager processingManager, IImageStorage imageStorage, INumberGeneratorService numberGenerator, IEraseSettings eraseSettings)
        {
            _eraseSettingsHelper = eraseSettings;
            _numberGenerator = numberGenerator;
            _processingManager = processingManager;
            _imageStorage = imageStorage;
            _eraseLayersList = new List<uint>();
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Initialises on first use, hides the mask and renders fit-to-screen before creating the
        /// controller on the adjustment layer. It then awaits one brush-zoom render, so the caller
        /// resumes only after that render completes.
        /// </summary>
        public async Task CreateMiplBrushControllerAsync()
        {
            if (_eraseProcessing == null)
            {
                await InitAsync();
            }

            StopReceiveMask();
            RenderFitToScreen();

            CreateBrushControllerOperation operation = new CreateBrushControllerOperation(IDLayer);
            Enqueue(operation);
            RenderSetting setting = _eraseSettingsHelper.CreateRenderSettingForBrushZoom(_imageStorage.ImageState, false);
            await _processingManager.AddRenderOperationEraseAsync(setting);
        }

        public void SetBrushSetting(BrushSettingWrapper brushSetting)
        {
            SetBrushSettingOperation operation = new SetBrushSettingOperation(brushSetting);
            Enqueue(operation);
        }

        /// <summary>
        /// The render task from EnqueueAsync is discarded, so the caller waits neither for the
        /// setting nor for the render that follows it; CancelBrush, Stroke and ClearMask behave the
        /// same way.
        /// </summary>
        public void SetMaskSetting(MaskSettingWrapper maskSetting)
        {
            SetMaskSettingOperation operation = new SetMaskSettingOperation(maskSetting);
            EnqueueAsync(operation);
        }

        public void ForceDensityFeatherApplying()
        {
            ForceDensityFeatherApplyingOperation operation = new ForceDensityFeatherApplyingOperation();
            EnqueueAsync(operation);
        }

        public void SetBrushMode(BrushModeEnum brushMode)
        {
            SetBrushModeOperation operation = new SetBrushModeOperation(brushMode);
            Enqueue(operation);
        }

        public void StartBrush()
        {
            // The flag must be set before StartReceiveMask, which returns early otherwise.
            _isShowMask = true;
            StartReceiveMask();

            StartBrushOperation operation = new StartBrushOperation();
            Enqueue(operation);
        }

        public void FinishBrush()
        {
            FinishBrushOperation operation = new FinishBrushOperation(null);
            Enqueue(operation);
        }

        public void CancelBrush()
        {
            CancelBrushOperation operation = new CancelBrushOperation();
            EnqueueAsync(operation);
        }

        public void Stroke(System.Windows.Point point)
        {
            StrokeOperation operation = new StrokeOperation(point);
            EnqueueAsync(operation);
        }

        public void ClearMask()
        {
            ClearMaskOperation operation = new ClearMaskOperation(IDLayer);
            EnqueueAsync(operation);
        }

        public void StartReceiveMask()
        {
            if (!_isShowMask)
            {
                return;
            }

            // Turns the mask on in erase rendering and requests a render without awaiting it.
            _processingManager.SetRenderMaskErase(IDLayer, true);

            RenderSetting setting = _eraseSettingsHelper.CreateRenderSettingForBrushZoom(_imageStorage.ImageState, false);
            _processingManager.AddRenderOperationEraseAsync(setting);
        }

        public void StopReceiveMask()
        {
            _isShowMask = false;
            _processingManager.SetRenderMaskErase(IDLayer, false);
        }

        /// <summary>
        /// The listed layers are removed concurrently and all are awaited before the brush is
        /// reset. Erase mode is then left and _eraseProcessing is nulled, so the next
        /// CreateMiplBrushControllerAsync builds a fresh pipeline.
        /// </summary>
        public async Task FreeResourcesAsync()
        {
            StopReceiveMask();

            Task<bool>[] tasks = new Task<bool>[_eraseLayersList.Count];
            for (int i = 0; i < _eraseLayersList.Count; i++)
            {
                RemoveLayerOperation removeLayerOp = new RemoveLayerOperation(_eraseLayersList[i]);
                tasks[i] = _processingManager.EnqueueOperationEraseAsync(removeLayerOp);
            }
            await Task.WhenAll(tasks);

            _eraseLayersList.Clear();

            ResetBrushOperation resetBrushOperation = new ResetBrushOperation();
            await EnqueueAsync(resetBrushOperation);

            _processingManager.ExitEraseMode();
            _eraseProcessing = null;
        }

        public void SetBrushImageOrientation(FlipRotateInfo flipRotateInfo)
        {
            SetBrushImageOrientationOperation operation = new SetBrushImageOrientationOperation(flipRotateInfo.GetImageOrientation());
            Enqueue(operation);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// The region starts at the origin and has the current image size, so a 4000x3000 image
        /// gives (0,0,4000,3000), which is the whole image. The operation runs on the main queue
        /// because InitAsync calls this before entering erase mode.
        /// </summary>
        private Task<IMiplImage> GetCroppedImageAsync()
        {
            var imageSize = _imageStorage.ImageInfo.CurrentImageSize;
            var cropRegion = new Rectangle(Point.Empty, imageSize);

            PrepareEraseOperation operation = new PrepareEraseOperation(cropRegion, imageSize);
            return _processingManager.EnqueueOperationMainAsync(operation);
        }

        /// <summary>
        /// Operations go straight to the new ProcessingErase instead of through the processing
        /// manager, which receives it only later in InitAsync. The adjustment layer refers to the
        /// image layer, so the image layer is added first. A null image throws.
        /// </summary>
        private async Task<ProcessingErase> CreateEraseProcessingAsync()
        {
            IMiplImage croppedImage = await GetCroppedImageAsync();
            if (croppedImage == null)
            {
                throw new NullReferenceException("GetCroppedImage error");
            }

            ProcessingErase eraseProcessing = new ProcessingErase(_imageStorage.FlipRotateInfo);

            _currentImageLayerID = _numberGenerator.GetNextID();

            AddImageLayerOperation imageLayerOperation = new AddImageLayerOperation(croppedImage, _currentImageLayerID);
            await eraseProcessing.EnqueueOperationAsync(imageLayerOperation);
            _eraseLayersList.Add(_currentImageLayerID);


            _currentAdjustmentLayerID = _numberGenerator.GetNextID();

            AddAdjustmentLayerOperation adjustmentLayerOperation = new AddAdjustmentLayerOperation(_currentAdjustmentLayerID, _currentImageLayerID);
            await eraseProcessing.EnqueueOperationAsync(adjustmentLayerOperation);
            _eraseLayersList.Add(_currentAdjustmentLayerID);

            return eraseProcessing;
        }

        /// <summary>
        /// The mask drawn on the adjustment layer is copied and pasted onto the image layer, and
        /// only then is the erase run on that layer. Each step is awaited, which keeps that order.
        /// </summary>
        private async Task<IMiplImage> GetErasedImageAsync()
        {
            CopyMaskOperation copyMaskOp = new CopyMaskOperation(_currentAdjustmentLayerID);
            await _processingManager.EnqueueOperationEraseAsync(copyMaskOp);

            PasteMaskOperation pasteMaskOp = new PasteMaskOperation(_currentImageLayerID);
            await _processingManager.EnqueueOperationEraseAsync(pasteMaskOp);


            EraseOperation operation = new EraseOperation(_currentImageLayerID, _eraseSettingsHelper.ImageInpaintMethod);
            return await _processingManager.EnqueueOperationEraseAsync(operation);
        }

        /// <summary>
        /// After erasing, every listed layer is removed. A new image layer holding the erased
        /// result and a new adjustment layer on it are then added through the erase queue, so
        /// further brushing works on the erased image under a new IDLayer.
        /// </summary>
        public async Task<IMiplImage> EraseAsync()
        {
            IMiplImage erasedImage = await GetErasedImageAsync();
            if (erasedImage == null)
            {
                throw new NullReferenceException("GetErasedImage error");
            }

            //remove all  layers from processing
            Task<bool>[] tasks = new Task<bool>[_eraseLayersList.Count];
            for (int i = 0; i < _eraseLayersList.Count; i++)
            {
                RemoveLayerOperation removeLayerOp = new RemoveLayerOperation(_eraseLayersList[i]);
                tasks[i] = _processingManager.EnqueueOperationEraseAsync(removeLayerOp);
            }
            await Task.WhenAll(tasks);

            _currentImageLayerID = _numberGenerator.GetNextID();

            AddImageLayerOperation imageLayerOperation = new AddImageLayerOperation(erasedImage, _currentImageLayerID);
            await _processingManager.EnqueueOperationEraseAsync(imageLayerOperation);

            _eraseLayersList.Add(_currentImageLayerID);


            _currentAdjustmentLayerID = _numberGenerator.GetNextID();

            AddAdjustmentLayerOperation adjustmentLayerOperation = new AddAdjustmentLayerOperation(_currentAdjustmentLayerID, _currentImageLayerID);
            await _processingManager.EnqueueOperationEraseAsync(adjustmentLayerOperation);
            _eraseLayersList.Add(_currentAdjustmentLayerID);

            return erasedImage;
        }

        public Task<IMiplImage> GetCurrentImageAsync()
        {
            var imageSize = _imageStorage.ImageInfo.CurrentImageSize;

            GetCurrentImageOperation operation = new GetCurrentImageOperation(imageSize);
            return _processingManager.EnqueueOperationEraseAsync(operation);
        }

        public async Task InitAsync()
        {
            _eraseLayersList.Clear();
            _eraseProcessing = await CreateEraseProcessingAsync();
            // Erase mode is entered only after both layers exist in the new pipeline.
            _processingManager.EnterEraseMode(_eraseProcessing);
        }

        /// <summary>
        /// Fire-and-forget: the operation is queued and a brush-zoom render is requested, and
        /// neither is awaited.
        /// </summary>
        private void Enqueue(ProcessingOperation operation)
		{
            RaiseLayerOperationRequested(operation);
        }

        /// <summary>
        /// Returns a task that completes when the render that follows the operation completes.
        /// </summary>
        private Task<IRenderResult> EnqueueAsync<T>(ProcessingOperationWaitable<T> operation)
		{
            return RaiseLayerOperationRequestedRenderAsync(operation);
		}

        public void EnqueueBrushOperation(ProcessingOperation operation)
        {
            _processingManager.EnqueueOperationErase(operation);

            RenderSetting setting = _eraseSettingsHelper.CreateRenderSettingForBrushZoom(_imageStorage.ImageState, true);
            _processingManager.AddRenderOperationEraseAsync(setting);
        }

        public Task<IRenderResult> EnqueueBrushOperationRenderAsync<T>(ProcessingOperationWaitable<T> operation)
        {
            // The zoom setting is taken from the image state at enqueue time, not when the
            // operation finishes. The continuation runs whether the operation succeeded or failed,
            // and it blocks its thread on the render task's Result.
            Task<T> operationTask = _processingManager.EnqueueOperationEraseAsync<T>(operation);

            RenderSetting zoomSetting = _eraseSettingsHelper.CreateRenderSettingForBrushZoom(_imageStorage.ImageState, true);
            return operationTask.ContinueWith((t) =>
			{
                return _processingManager.AddRenderOperationEraseAsync(zoomSetting).Result;
            });
        }

        /// <summary>
        /// Queues the operations together, then requests one render for all of them.
        /// </summary>
        public void BatchBrushOperationRequested(IEnumerable<ProcessingOperation> operations)
        {
            _processingManager.EnqueueOperationsErase(operations);

            RenderSetting setting = _eraseSettingsHelper.CreateRenderSettingForBrushZoom(_imageStorage.ImageState, true);
            _processingManager.AddRenderOperationEraseAsync(setting);
        }

        private Task<IRenderResult> RaiseLayerOperationRequestedRenderAsync<T>(ProcessingOperationWaitable<T> operation)
		{
            return EnqueueBrushOperationRenderAsync(operation);
		}

        private void RaiseLayerOperationRequested(ProcessingOperation operation)
        {
            EnqueueBrushOperation(operation);
        }

        private void RaiseLayerBatchOperationRequested(IEnumerable<ProcessingOperation> operations)
        {
            BatchBrushOperationRequested(operations);
        }

        private void StartReceiveMaskForLowProcessing()
        {
            ShowMaskLayerInResultOperation operation = new ShowMaskLayerInResultOperation(IDLayer);
            _processingManager.EnqueueOperationErase(operation);
        }

        private void StopReceiveMaskForLowProcessing()
        {
            ShowMaskLayerInResultOperation operation = new ShowMaskLayerInResultOperation(0);
            _processingManager.EnqueueOperationErase(operation);
        }

        private void RenderFitToScreen()
        {
            RenderSetting setting = _eraseSettingsHelper.CreateRenderSettingForBrushFitToScreen(_imageStorage.ImageState);
            _processingManager.AddRenderOperationEraseAsync(setting);
        }

        public Task<MiplMaskEmptyParameters> GetMaskEmptyParametersAsync(uint layerID)
        {
            // The lambda runs against the erase processing when the queue reaches it, so the
            // parameters for layerID reflect every operation queued before it.
            PauseOperation<MiplMaskEmptyParameters> pauseOperation = new PauseOperation<MiplMaskEmptyParameters>((processing) => processing.GetMaskEmptyParameters(layerID));
            return _processingManager.EnqueueOperationEraseAsync(pauseOperation);
        }
        #endregion
    }
}
