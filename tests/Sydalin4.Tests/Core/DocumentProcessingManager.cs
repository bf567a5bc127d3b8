/*
 * A test double for IProcessingManager that sends its queues, plain and waitable, to one main
 * Processing made from the app's processing settings, so operations run in the order they are
 * sent, whatever queue a caller names. Render requests complete at once with a null result, and
 * the render, mask and erase-mode switches do nothing. Clone-and-stamp mode is the one exception
 * to the routing: while a processing is set by EnterCloneAndStampMode, the waitable zoom and
 * clone-and-stamp calls go to it instead, and ExitCloneAndStampMode stops that processing and
 * falls back to main. Tests can also read how many operations were sent in batches and which were
 * sent one at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common.Core.Containers;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Settings;
using Common.Core.Operations;
using Common.Core.Processing;
using Common.Infrastructure.Enums;

namespace Sydalin4.Tests.Core
{
    /// <summary>
    /// Double for the editor document's processing manager, which is still missing from the whole
    /// code: every queue is 015's one main Processing (as SimpleProcessingManager has it), and a
    /// render request completes with no result, as SimpleProcessingManager's does. In clone and
    /// stamp mode the tool's copy takes the zoom queue's waited operations and its own, as the
    /// program's manager (Sydalin.Core ProcessingManager) has it.
    /// </summary>
    public sealed class DocumentProcessingManager : IProcessingManager
    {
        /// <summary>
        /// The one processing the queues share; Dispose and StopProcessings stop only this one.
        /// </summary>
        private readonly IProcessing _main = new Processing(ProcessingTypeEnum.Main, AppStorages.AppSettings.ProcessingSettings);
        /// <summary>
        /// Null outside clone-and-stamp mode, and set only by EnterCloneAndStampMode.
        /// </summary>
        private IProcessing _cloneAndStamp;

        /// <summary>
        /// None of these events is raised by this class.
        /// </summary>
        public event Action<IRenderSetting> RenderStarted;
        public event Action<IRenderResult> RenderFinished;
        public event Action AllProcessingsStopped;
        public event Action<IPropagateExceptionEventArgs<IDisposable>> OperationFailed;
        public event Action ImageLoadStateChanged;

        /// <summary>
        /// Each read gives an already completed task whose result is null.
        /// </summary>
        private static Task<IRenderResult> NoRender => Task.FromResult<IRenderResult>(null);

        /// <summary>
        /// Operations sent in batches to the main queue, and one by one.
        /// </summary>
        public int BatchedOperationsCount { get; private set; }

        public int SingleOperationsCount => SingleOperations.Count;

        /// <summary>
        /// What the engine was told one operation at a time, in order.
        /// </summary>
        public List<ProcessingOperation> SingleOperations { get; } = new List<ProcessingOperation>();

        public void Dispose() => StopProcessings();
        public void StopProcessings() => _main.StopProcessing();
        public void EnqueueOperationAllMain(ProcessingOperation operation)
        {
            // Only this method records. EnqueueOperationMain and the other single-operation
            // methods enqueue without recording, so SingleOperations holds just the operations
            // sent through this method.
            SingleOperations.Add(operation);
            _main.EnqueueOperation(operation);
        }
        public void EnqueueOperationsAllMain(IEnumerable<ProcessingOperation> operations)
        {
            // A null batch adds 0 to the count and is still passed on. Count() enumerates the
            // sequence, so a lazy sequence is enumerated once here and again by the processing.
            BatchedOperationsCount += operations?.Count() ?? 0;
            _main.EnqueueOperations(operations);
        }
        public void EnqueueOperationMain(ProcessingOperation operation) => _main.EnqueueOperation(operation);
        public void EnqueueMainOperation(ProcessingOperation operation) => _main.EnqueueOperation(operation);
        public void EnqueueOperationFitToScreen(ProcessingOperation operation) => _main.EnqueueOperation(operation);
        public void EnqueueOperationZoomAsync(ProcessingOperation operation) => _main.EnqueueOperation(operation);
        public void EnqueueOperationLow(ProcessingOperation operation) => _main.EnqueueOperation(operation);
        public void EnqueueOperationCloneAndStamp(ProcessingOperation operation) => _main.EnqueueOperation(operation);
        public void EnqueueOperationErase(ProcessingOperation operation) => _main.EnqueueOperation(operation);
        public void EnqueueOperationsZoom(IEnumerable<ProcessingOperation> operations) => _main.EnqueueOperations(operations);
        public void EnqueueOperationsLow(IEnumerable<ProcessingOperation> operations) => _main.EnqueueOperations(operations);
        public void EnqueueOperationsCloneAndStamp(IEnumerable<ProcessingOperation> operations) => _main.EnqueueOperations(operations);
        public void EnqueueOperationsErase(IEnumerable<ProcessingOperation> operations) => _main.EnqueueOperations(operations);
        public Task<T> EnqueueOperationFitToScreenAsync<T>(ProcessingOperationWaitable<T> operation) => _main.EnqueueOperationAsync(operation);
        /// <summary>
        /// In clone-and-stamp mode, waited zoom operations go to the tool's processing; the plain
        /// EnqueueOperationZoomAsync above always goes to main.
        /// </summary>
        public Task<T> EnqueueOperationZoomAsync<T>(ProcessingOperationWaitable<T> operation) => (_cloneAndStamp ?? _main).EnqueueOperationAsync(operation);
        public Task<T> EnqueueOperationLowAsync<T>(ProcessingOperationWaitable<T> operation) => _main.EnqueueOperationAsync(operation);
        public Task<T> EnqueueOperationCloneAndStampAsync<T>(ProcessingOperationWaitable<T> operation) => (_cloneAndStamp ?? _main).EnqueueOperationAsync(operation);
        public Task<T> EnqueueOperationEraseAsync<T>(ProcessingOperationWaitable<T> operation) => _main.EnqueueOperationAsync(operation);
        public Task<T> EnqueueOperationMainAsync<T>(ProcessingOperationWaitable<T> operation) => _main.EnqueueOperationAsync(operation);
        /// <summary>
        /// Every render request returns NoRender, and nothing here raises RenderStarted or
        /// RenderFinished.
        /// </summary>
        public Task<IRenderResult> AddRenderOperationFitToScreenAsync(RenderSetting renderSetting) => NoRender;
        public Task<IRenderResult> AddRenderOperationLowAsync(RenderSetting renderSetting) => NoRender;
        public Task<IRenderResult> AddRenderOperationZoomAsync(RenderSetting renderSetting, bool isForceRender = false) => NoRender;
        public Task<IRenderResult> AddRenderOperationCloneAndStampAsync(RenderSetting renderSetting) => NoRender;
        public Task<IRenderResult> AddRenderOperationCopyProcessingAsync(IProcessing processing, RenderSetting renderSetting) => NoRender;
        public Task<IRenderResult> AddRenderOperationEraseAsync(RenderSetting renderSetting) => NoRender;
        public void StartAddRenderOperations() { }
        public void StopAddRenderOperations() { }
        public void IsRenderZoom(bool isRenderZoom) { }
        public void SetRenderMaskZoom(uint idLayout, bool isRenderMask) { }
        public void SetRenderMaskErase(uint idLayout, bool isRenderMask) { }
        /// <summary>
        /// From this call on, the waitable zoom and clone-and-stamp calls go to the given
        /// processing.
        /// </summary>
        public void EnterCloneAndStampMode(IProcessing cloneAndStampProcessing) => _cloneAndStamp = cloneAndStampProcessing;
        public void ExitCloneAndStampMode()
        {
            // Stops the tool's processing before dropping it; outside the mode, the null check
            // makes this do nothing.
            _cloneAndStamp?.StopProcessing();
            _cloneAndStamp = null;
        }
        public void EnterEraseMode(IProcessing eraseProcessing) { }
        public void ExitEraseMode() { }
        public void SetImageProcessorUpdateCallback(Action action) { }
        public void RegisterProcessing(IProcessing processing) { }
        public void UnregisterProcessing(IProcessing processing) { }
        public void SubscribeOnRenderFinished(Action<IRenderResult> renderFinished, ProcessingTypeEnum processingType) { }
        public void ClearRender() { }
        /// <summary>
        /// The copy runs over a copy of the source's image processor, with the given type and
        /// settings, and it is not routed through this manager's queues.
        /// </summary>
        public IProcessing CreateCopyProcessing(IProcessingExtended processing, ProcessingTypeEnum type, IProcessingSettings settings)
            => new Processing(processing.CopyMiplImageProcessor(), type, settings);
        /// <summary>
        /// The copy is always of the Main type.
        /// </summary>
        public IProcessing CloneProcessingForAnotherProcessor(IProcessingExtended processing, IProcessingSettings settings)
            => CreateCopyProcessing(processing, ProcessingTypeEnum.Main, settings);
    }
}
