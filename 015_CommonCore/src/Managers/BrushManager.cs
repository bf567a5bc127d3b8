/*
 * Turns brush edits into processing operations for the zoom processing. Operations are sent one by
 * one, or gathered between BeginUpdate and EndUpdate and sent together. Operations sent with
 * isRender true are followed by a zoom render, and a batch is always followed by one. The first
 * StartBrush after construction or FreeResources also queues a pause operation that runs
 * CopyProcessorAndRender. That step copies the zoom processor into the fit-to-screen, main and low
 * processings and marks the layer for reblend in each. IDLayer, set by CreateMiplBrushController,
 * and _isShowMask, set by the mask methods, are shared by the reblend and mask steps.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Common.Core.Interfaces;
using Common.Core.Operations;
using Common.Core.Operations.Brush;
using Common.Core.Operations.Layers;
using Common.Core.Operations.Mask;
using Common.Core.Processing.RenderSettings;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Models.FlipRotate;
using MiplWrapper;
using Prism.Events;

namespace Common.Core.Managers
{
    public class BrushManager
    {
        private readonly IEventAggregator _eventAggregator;
        private IProcessingManager _processingManager;
        /// <summary>
        /// Holds the operations gathered between BeginUpdate and EndUpdate; each BeginUpdate
        /// replaces it with a new queue.
        /// </summary>
        private Queue<ProcessingOperation> _batchUpdateQueue;
        private IImageStorage _imageStorage;
        /// <summary>
        /// While true, Enqueue adds operations to the batch queue instead of sending them to the
        /// zoom processing.
        /// </summary>
        private bool _isBatchUpdateMode;
        private BrushSettingsHelper _brushSettingsHelper;
        /// <summary>
        /// Kept so that CopyProcessorAndRender can ask the low processing to show the mask again
        /// after its processor has been replaced.
        /// </summary>
        private bool _isShowMask;
        /// <summary>
        /// True until a StartBrush queues the processor copy; FreeResources sets it back, so the
        /// next StartBrush copies again.
        /// </summary>
        private bool _isNeedCloneProcessing;

        private const int MaxTick = 3;

        #region Properties

        /// <summary>
        /// Starts at 0, the same value StopReceiveMask passes to turn the mask off, until
        /// CreateMiplBrushController sets it.
        /// </summary>
        public uint IDLayer { get; private set; }

        #endregion


        public BrushManager(IProcessingManager processingManager, IImageStorage imageStorage)
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;

            _processingManager = processingManager;
            _imageStorage = imageStorage;

            _isNeedCloneProcessing = true;
            Init();
        }


        #region Public methods

        /// <summary>
        /// Replaces any earlier queue, so operations gathered but not yet sent by EndUpdate are
        /// dropped.
        /// </summary>
        public void BeginUpdate()
        {
            _batchUpdateQueue = new Queue<ProcessingOperation>();
            _isBatchUpdateMode = true;
        }

        /// <summary>
        /// Relies on BeginUpdate having created the queue. Sends everything gathered in one call,
        /// and a zoom render always follows, whatever the operations' own render flags were.
        /// </summary>
        public void EndUpdate()
        {
            _isBatchUpdateMode = false;
            RaiseLayerBatchOperationRequested(_batchUpdateQueue);
        }

        public void CreateMiplBrushController(ILayout layout)
        {
            if (layout == null)
            {
                throw new ArgumentNullException(nameof(layout));
            }

            // Recorded before the controller is queued, so the later reblend and mask operations
            // target this layout's layer.
            IDLayer = layout.ID;
            Enqueue(new CreateBrushControllerOperation(layout.ID));
        }

        public void SetBrushSetting(BrushSettingWrapper brushSetting)
        {
            Enqueue(new SetBrushSettingOperation(brushSetting));
        }

        public void SetMaskSetting(MaskSettingWrapper maskSetting)
        {
            Enqueue(new SetMaskSettingOperation(maskSetting), true);
        }

        public void ForceDensityFeatherApplying()
        {
            Enqueue(new ForceDensityFeatherApplyingOperation(), true);
        }

        public void SetBrushMode(BrushModeEnum brushMode)
        {
            Enqueue(new SetBrushModeOperation(brushMode));
        }

        /// <summary>
        /// In batch mode both the start and the copy go into the batch queue, with the copy queued
        /// behind the start.
        /// </summary>
        public void StartBrush()
        {
            Enqueue(new StartBrushOperation());

            if (_isNeedCloneProcessing)
            {
                var operation = new PauseOperation<bool>(CopyProcessorAndRender);
                Enqueue(operation);
                // Cleared here rather than in CopyProcessorAndRender, so a second StartBrush
                // issued before the copy runs does not queue another copy.
                _isNeedCloneProcessing = false;
            }
        }

        public void FinishBrush()
        {
            // RenderFitToScreen is passed to the finish operation as a callback, so the
            // fit-to-screen view is refreshed from there.
            Enqueue(new FinishBrushOperation(RenderFitToScreen));
        }

        public void CancelBrush()
        {
            Enqueue(new CancelBrushOperation(), true);
        }

        public void ApplyLinearGradient(LinearGradientSettingWrapper setting, bool isPreview)
        {
            Enqueue(new ApplyLinearGradientOperation(setting, isPreview), true);
        }

        public void ApplyRadialGradient(RadialGradientSettingWrapper setting, bool isPreview)
        {
            Enqueue(new ApplyRadialGradientOperation(setting, isPreview), true);
        }

        public void Stroke(Point point)
        {
            Enqueue(new StrokeOperation(point), true);
        }

        /// <summary>
        /// Turns on mask rendering for IDLayer in the zoom processing and shows that layer's mask
        /// in the low processing. It then renders the zoom view at once, passing false as the
        /// helper's second argument.
        /// </summary>
        public void StartReceiveMask()
        {
            _isShowMask = true;
            _processingManager.SetRenderMaskZoom(IDLayer, true);
            StartReceiveMaskForLowProcessing();

            var setting = _brushSettingsHelper.CreateRenderSettingForBrushZoom(_imageStorage.ImageState, false);
            _processingManager.AddRenderOperationZoomAsync(setting);
        }

        /// <summary>
        /// Undoes StartReceiveMask with layer 0 in both processings; no render is requested here.
        /// </summary>
        public void StopReceiveMask()
        {
            _isShowMask = false;
            _processingManager.SetRenderMaskZoom(0, false);
            StopReceiveMaskForLowProcessing();
        }

        #endregion Public methods


        #region Methods

        public void FreeResources()
        {
            _isNeedCloneProcessing = true;
            Enqueue(new ResetBrushOperation());
        }

        public void SetBrushImageOrientation(FlipRotateInfo flipRotateInfo)
        {
            Enqueue(new SetBrushImageOrientationOperation(flipRotateInfo.GetImageOrientation()));
        }

        private void Init()
        {
            _isShowMask = false;

            _brushSettingsHelper = new BrushSettingsHelper();
        }

        /// <summary>
        /// isRender is ignored in batch mode because EndUpdate renders once after the whole batch.
        /// </summary>
        private void Enqueue(ProcessingOperation operation, bool isRender = false)
        {
            if (_isBatchUpdateMode)
            {
                _batchUpdateQueue.Enqueue(operation);
            }
            else
            {
                RaiseLayerOperationRequested(operation, isRender);
            }
        }

        /// <summary>
        /// Queues the operation on the zoom processing and, only when isRender is true, a zoom
        /// render built from the current image state.
        /// </summary>
        public void EnqueueBrushOperation(ProcessingOperation operation, bool isRender)
        {
            _processingManager.EnqueueOperationZoomAsync(operation);

            if (!isRender)
            {
                return;
            }

            var setting = _brushSettingsHelper.CreateRenderSettingForBrushZoom(_imageStorage.ImageState);
            _processingManager.AddRenderOperationZoomAsync(setting);
        }

        public void BatchBrushOperationRequested(IEnumerable<ProcessingOperation> operations)
        {
            _processingManager.EnqueueOperationsZoom(operations);

            var setting = _brushSettingsHelper.CreateRenderSettingForBrushZoom(_imageStorage.ImageState);
            _processingManager.AddRenderOperationZoomAsync(setting);
        }
        #endregion  Methods


        #region Event handling methods

        private void RaiseLayerOperationRequested(ProcessingOperation operation, bool isRender)
        {
            EnqueueBrushOperation(operation, isRender);
        }

        private void RaiseLayerBatchOperationRequested(IEnumerable<ProcessingOperation> operations)
        {
            BatchBrushOperationRequested(operations);
        }

        /// <summary>
        /// Stop passes 0 instead of IDLayer to the same operation.
        /// </summary>
        private void StartReceiveMaskForLowProcessing()
        {
            _processingManager.EnqueueOperationLow(new ShowMaskLayerInResultOperation(IDLayer));
        }

        private void StopReceiveMaskForLowProcessing()
        {
            _processingManager.EnqueueOperationLow(new ShowMaskLayerInResultOperation(0));
        }

        #endregion End event handling methods


        #region Copy processor for other render modes

        /// <summary>
        /// Runs as the pause operation's callback and receives the zoom processing. For each target
        /// it first queues a reblend of IDLayer and then a processor operation built from its own
        /// CopyMiplImageProcessor call.
        /// </summary>
        private bool CopyProcessorAndRender(IProcessingExtended processingZoom)
        {
            _processingManager.EnqueueOperationFitToScreen(new LayerNeedReblendOperation(IDLayer));
            var operation = new SetMiplProcessorOperation(processingZoom.CopyMiplImageProcessor());
            _processingManager.EnqueueOperationFitToScreenAsync(operation);

            _processingManager.EnqueueOperationMain(new LayerNeedReblendOperation(IDLayer));
            operation = new SetMiplProcessorOperation(processingZoom.CopyMiplImageProcessor());
            _processingManager.EnqueueOperationMainAsync(operation);

            _processingManager.EnqueueOperationLow(new LayerNeedReblendOperation(IDLayer));
            operation = new SetMiplProcessorOperation(processingZoom.CopyMiplImageProcessor());
            _processingManager.EnqueueOperationLowAsync(operation);

            // The low processing has a new processor queued, so the mask request is repeated if
            // the mask is on.
            if (_isShowMask)
            {
                StartReceiveMaskForLowProcessing();
            }

            // Only the fit-to-screen view is rendered here; zoom renders come from Enqueue and the
            // batch path.
            var setting = _brushSettingsHelper.CreateRenderSettingForBrushFitToScreen(_imageStorage.ImageState);
            _processingManager.AddRenderOperationFitToScreenAsync(setting);

            return true;
        }

        /// <summary>
        /// Callback of FinishBrushOperation. It reblends IDLayer in the fit-to-screen processing
        /// and renders that view.
        /// </summary>
        private void RenderFitToScreen()
        {
            _processingManager.EnqueueOperationFitToScreen(new LayerNeedReblendOperation(IDLayer));
            var setting = _brushSettingsHelper.CreateRenderSettingForBrushFitToScreen(_imageStorage.ImageState);
            _processingManager.AddRenderOperationFitToScreenAsync(setting);
        }

        #endregion
    }
}
