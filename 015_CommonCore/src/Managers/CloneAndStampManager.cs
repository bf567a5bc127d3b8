/*
 * Drives the clone-and-stamp tool by sending operations to the zoom processing and, for stroke,
 * preview and cancel, chaining a clone-and-stamp render after each.
 * CreateMiplCloneAndStampControllerAsync is the starting call. It copies the main processing's
 * processor into a ProcessingCloneAndStamp and enters that mode in the processing manager. It then
 * records the layer, creates the controller and returns the first render. Setting, mode, point,
 * start and finish calls discard their tasks. Stroke, preview and cancel calls return a task that
 * completes with the render result.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Imaging;
using Common.Core.Interfaces;
using Common.Core.Operations;
using Common.Core.Operations.CloneAndStamp;
using Common.Core.Processing;
using Common.Core.Processing.RenderSettings;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using MiplWrapper;
using Prism.Events;

namespace Common.Core.Managers
{
    public class CloneAndStampManager
    {
        private readonly IEventAggregator _eventAggregator;
        private IProcessingManager _processingManager;
        private IImageStorage _imageStorage;
        private CloneAndStampSettingsHelper _cloneAndStampSettingsHelper;
        private ManualResetEventSlim _copyProcessingEvent;
        /// <summary>
        /// Fixed at RenderCurrentPart in the constructor and used for every render that follows an
        /// operation.
        /// </summary>
        private ProcessingRenderEnum _processingRenderType;

        public uint IDLayer { get; private set; }

        public CloneAndStampManager(IProcessingManager processingManager, IImageStorage imageStorage)
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;

            _processingManager = processingManager;
            _imageStorage = imageStorage;
            _processingRenderType = ProcessingRenderEnum.RenderCurrentPart;

            Init();
        }

        #region Public

        /// <summary>
        /// Each step is awaited in turn: the copy runs before the controller is queued, and the
        /// controller exists before the initial render. That render passes null where later renders
        /// pass _processingRenderType.
        /// </summary>
        public async Task<IRenderResult> CreateMiplCloneAndStampControllerAsync(uint idLayer)
        {
            await CreateProcessing();

            IDLayer = idLayer;
            var operation = new CreateCloneAndStampControllerOperation(idLayer);
            await EnqueueAsync(operation);

            var setting = _cloneAndStampSettingsHelper.CreateRenderSetting(_imageStorage.ImageState, null);
            var render = await _processingManager.AddRenderOperationCloneAndStampAsync(setting);
            return render;
        }

        /// <summary>
        /// The task from EnqueueAsync is not returned, so the caller cannot tell when the setting
        /// has run.
        /// </summary>
        public void SetBrushSetting(BrushSettingWrapper brushSetting)
        {
            var operation = new SetCloneAndStampBrushSettingOperation(brushSetting);
            EnqueueAsync(operation);
        }

        public void SetBrushMode(BrushModeEnum brushMode)
        {
            var operation = new SetCloneAndStampBrushModeOperation(brushMode);
            EnqueueAsync(operation);
        }

        public void SetClonePoint(Point point)
        {
            var operation = new SetClonePointOperation(point);
            EnqueueAsync(operation);
        }

        public void SetStampPoint(Point point)
        {
            var operation = new SetStampPointOperation(point);
            EnqueueAsync(operation);
        }

        public void StartBrush()
        {
            var operation = new StartCloneAndStampBrushOperation();
            EnqueueAsync(operation);
        }

        /// <summary>
        /// Queues the finish operation with no render after it.
        /// </summary>
        public void FinishBrush(Action<BitmapSource> action)
        {
            var operation = new FinishCloneAndStampBrushOperation();
            EnqueueAsync(operation);
        }

        /// <summary>
        /// The returned task completes with the render queued after the cancel operation, not with
        /// the operation's own result.
        /// </summary>
        public Task<IRenderResult> CancelBrushAsync()
        {
            var operation = new CancelCloneAndStampBrushOperation();
            var task = EnqueueRenderAsync(operation);
            return task;
        }

        public Task<IRenderResult> StrokeAsync(Point point)
        {
            var operation = new StrokeCloneAndStampOperation(point);
            var task = EnqueueRenderAsync(operation);
            return task;
        }

        public Task<IRenderResult> PreviewAsync(Point point)
        {
            var operation = new PreviewCloneAndStampOperation(point);
            var task = EnqueueRenderAsync(operation);
            return task;
        }

        public Task<IRenderResult> CancelPreviewAsync()
        {
            var operation = new CancelPreviewCloneAndStampOperation();
            var task = EnqueueRenderAsync(operation);
            return task;
        }

        #endregion Public


        private void Init()
        {
            _cloneAndStampSettingsHelper = new CloneAndStampSettingsHelper();
        }

        private Task<IRenderResult> EnqueueRenderAsync<T>(ProcessingOperationWaitable<T> operation)
        {
            return RaiseCloneAndStampOperationRequestedRenderAsync(operation);
        }

        private Task<T> EnqueueAsync<T>(ProcessingOperationWaitable<T> operation)
        {
            return RaiseCloneAndStampOperationRequestedAsync(operation);
        }

        public Task<T> EnqueueCloneAndStampOperationAsync<T>(ProcessingOperationWaitable<T> operation)
        {
            return _processingManager.EnqueueOperationZoomAsync(operation);
        }

        public Task<IRenderResult> EnqueueCloneAndStampOperationRenderAsync<T>(ProcessingOperationWaitable<T> operation)
        {
            // The render setting is built before the operation is queued, from the image state at
            // call time.
            var renderSetting = _cloneAndStampSettingsHelper.CreateRenderSetting(_imageStorage.ImageState,
                _processingRenderType);
            // ContinueWith without options runs after the zoom operation completes in any state.
            // It then blocks on the render's Result, so the outer task holds the IRenderResult or
            // the render's exception.
            var task = _processingManager.EnqueueOperationZoomAsync(operation)
                .ContinueWith(t => _processingManager.AddRenderOperationCloneAndStampAsync(renderSetting).Result);

            return task;
        }

        private Task<T> RaiseCloneAndStampOperationRequestedAsync<T>(ProcessingOperationWaitable<T> operation)
        {
            return EnqueueCloneAndStampOperationAsync(operation);
        }

        private Task<IRenderResult> RaiseCloneAndStampOperationRequestedRenderAsync<T>(ProcessingOperationWaitable<T> operation)
        {
            return EnqueueCloneAndStampOperationRenderAsync(operation);
        }

        /// <summary>
        /// Runs CopyProcessing as a pause operation on the main processing; the task completes with
        /// CopyProcessing's return value.
        /// </summary>
        private Task<bool> CreateProcessing()
        {
            _copyProcessingEvent = new ManualResetEventSlim();

            var operation = new PauseOperation<bool>(CopyProcessing);
            var task = _processingManager.EnqueueOperationMainAsync(operation);

            return task;
        }

        /// <summary>
        /// Receives the main processing from the pause operation. It wraps a copy of its processor
        /// in a new ProcessingCloneAndStamp that the manager enters as clone-and-stamp mode.
        /// </summary>
        private bool CopyProcessing(IProcessingExtended processingMain)
        {
            var processingCloneAndStamp = new ProcessingCloneAndStamp(processingMain.CopyMiplImageProcessor());
            _processingManager.EnterCloneAndStampMode(processingCloneAndStamp);

            return true;
        }
    }
}
