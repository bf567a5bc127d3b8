/*
 * Sends edits out to four processings and routes render requests and results between them and the
 * tools. Edits reach all four through the AllMain methods, or reach one view. Render requests give
 * null at once when the target processing is missing or rendering is switched off. Each
 * processing's render and failure callbacks are forwarded to this class's events, and render
 * results also go to per-type subscribers. Tool processings are live only between entering and
 * leaving their mode, and they dispose themselves once stopped. StopProcessings acts only once,
 * and AllProcessingsStopped is raised after the last of the four edit processings reports that it
 * has stopped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Settings;
using Common.Core.Operations;
using Common.Core.Processing;
using Common.Infrastructure.Enums;

namespace Sydalin.Core.Managers
{
    /// <summary>
    /// The processings of an edited document: the full-size one (Main) and the three that render
    /// the views (fit to screen, zoom, low resolution while a value is dragged), each with its own
    /// engine processor and queue, all given the same edits. While a tool works on a copy (clone
    /// and stamp, erase) that copy is the tool's processing.
    /// </summary>
    public class ProcessingManager : IProcessingManager
    {
        /// <summary>
        /// Every RenderOperation created here takes this one generator.
        /// </summary>
        private readonly IOperationIdGenerator _idGenerator = new OperationIdGenerator();
        private readonly Processing _main;
        private readonly Processing _fitToScreen;
        private readonly Processing _zoom;
        private readonly Processing _low;
        /// <summary>
        /// Holds exactly the four processings above; OnEditProcessingStopped compares the stop
        /// count against this list's count.
        /// </summary>
        private readonly List<Processing> _editProcessings;
        /// <summary>
        /// Copies registered for export or crop preview, guarded by _sync; StopProcessings takes a
        /// snapshot, empties the list and stops each copy.
        /// </summary>
        private readonly List<IProcessing> _copyProcessings = new List<IProcessing>();
        /// <summary>
        /// The combined delegate of all subscribers for each processing type, guarded by _sync.
        /// </summary>
        private readonly Dictionary<ProcessingTypeEnum, Action<IRenderResult>> _renderFinishedByType = new Dictionary<ProcessingTypeEnum, Action<IRenderResult>>();
        /// <summary>
        /// Guards the copy list, the subscriber map, _isStopped and _stoppedCount; no event is
        /// raised while it is held.
        /// </summary>
        private readonly object _sync = new object();

        private IProcessing _cloneAndStamp;
        private IProcessing _erase;
        /// <summary>
        /// Volatile, so a change made by one caller is seen by render requests on other threads
        /// without a lock.
        /// </summary>
        private volatile bool _isRenderZoom = true;
        private volatile bool _isAddRenderOperations = true;
        /// <summary>
        /// Counts stop callbacks from the four edit processings only; copies and tools have their
        /// own callback and are not counted.
        /// </summary>
        private int _stoppedCount;
        /// <summary>
        /// Set once by StopProcessings and never reset, so a stopped manager stays stopped.
        /// </summary>
        private bool _isStopped;

        public ProcessingManager(IProcessingSettings processingSettings)
        {
            _main = new Processing(ProcessingTypeEnum.Main, processingSettings);
            _fitToScreen = new Processing(ProcessingTypeEnum.FitToScreen, processingSettings);
            _zoom = new Processing(ProcessingTypeEnum.Zoom, processingSettings);
            _low = new Processing(ProcessingTypeEnum.Low, processingSettings);
            _editProcessings = new List<Processing> { _main, _fitToScreen, _zoom, _low };
            foreach (Processing processing in _editProcessings)
            {
                Subscribe(processing);
                // Edit processings are disposed in OnEditProcessingStopped, which also counts them
                // toward AllProcessingsStopped.
                processing.ProcessingStopped = OnEditProcessingStopped;
            }
        }

        public event Action<IRenderSetting> RenderStarted;

        public event Action<IRenderResult> RenderFinished;

        public event Action AllProcessingsStopped;

        public event Action<IPropagateExceptionEventArgs<IDisposable>> OperationFailed;

        public event Action ImageLoadStateChanged;

        public void Dispose()
        {
            // Only starts the stop; the edit processings themselves are disposed in their stopped
            // callbacks.
            StopProcessings();
        }

        public void EnqueueOperationAllMain(ProcessingOperation operation)
        {
            _editProcessings.ForEach(processing => processing.EnqueueOperation(operation));
        }

        public void EnqueueOperationsAllMain(IEnumerable<ProcessingOperation> operations)
        {
            // Built into a list once, so a lazy sequence is not enumerated four times and every
            // processing gets the same operation objects.
            List<ProcessingOperation> list = operations.ToList();
            _editProcessings.ForEach(processing => processing.EnqueueOperations(list));
        }

        public void EnqueueOperationMain(ProcessingOperation operation)
        {
            _main.EnqueueOperation(operation);
        }

        /// <summary>
        /// Does the same as EnqueueOperationMain.
        /// </summary>
        public void EnqueueMainOperation(ProcessingOperation operation)
        {
            _main.EnqueueOperation(operation);
        }

        public void EnqueueOperationFitToScreen(ProcessingOperation operation)
        {
            _fitToScreen.EnqueueOperation(operation);
        }

        /// <summary>
        /// Returns nothing and always targets the zoom processing, even in clone and stamp mode;
        /// only the waitable overload is redirected.
        /// </summary>
        public void EnqueueOperationZoomAsync(ProcessingOperation operation)
        {
            _zoom.EnqueueOperation(operation);
        }

        public void EnqueueOperationLow(ProcessingOperation operation)
        {
            _low.EnqueueOperation(operation);
        }

        /// <summary>
        /// Outside clone and stamp mode the operation is dropped, as are those of the other tool
        /// methods below.
        /// </summary>
        public void EnqueueOperationCloneAndStamp(ProcessingOperation operation)
        {
            _cloneAndStamp?.EnqueueOperation(operation);
        }

        public void EnqueueOperationErase(ProcessingOperation operation)
        {
            _erase?.EnqueueOperation(operation);
        }

        public void EnqueueOperationsZoom(IEnumerable<ProcessingOperation> operations)
        {
            // Not redirected in clone and stamp mode either.
            _zoom.EnqueueOperations(operations);
        }

        public void EnqueueOperationsLow(IEnumerable<ProcessingOperation> operations)
        {
            _low.EnqueueOperations(operations);
        }

        public void EnqueueOperationsCloneAndStamp(IEnumerable<ProcessingOperation> operations)
        {
            _cloneAndStamp?.EnqueueOperations(operations);
        }

        public void EnqueueOperationsErase(IEnumerable<ProcessingOperation> operations)
        {
            _erase?.EnqueueOperations(operations);
        }

        public Task<T> EnqueueOperationMainAsync<T>(ProcessingOperationWaitable<T> operation)
        {
            return _main.EnqueueOperationAsync(operation);
        }

        public Task<T> EnqueueOperationFitToScreenAsync<T>(ProcessingOperationWaitable<T> operation)
        {
            return _fitToScreen.EnqueueOperationAsync(operation);
        }

        /// <summary>
        /// In clone and stamp mode the tool's copy takes the zoom view's operations (the tool's
        /// manager sends its strokes here).
        /// </summary>
        public Task<T> EnqueueOperationZoomAsync<T>(ProcessingOperationWaitable<T> operation)
        {
            return (_cloneAndStamp ?? _zoom).EnqueueOperationAsync(operation);
        }

        public Task<T> EnqueueOperationLowAsync<T>(ProcessingOperationWaitable<T> operation)
        {
            return _low.EnqueueOperationAsync(operation);
        }

        public Task<T> EnqueueOperationCloneAndStampAsync<T>(ProcessingOperationWaitable<T> operation)
        {
            return EnqueueToolOperationAsync(_cloneAndStamp, operation);
        }

        public Task<T> EnqueueOperationEraseAsync<T>(ProcessingOperationWaitable<T> operation)
        {
            return EnqueueToolOperationAsync(_erase, operation);
        }

        /// <summary>
        /// While render operations are stopped (a history step being applied) a render request
        /// gives null at once.
        /// </summary>
        public Task<IRenderResult> AddRenderOperationFitToScreenAsync(RenderSetting renderSetting)
        {
            return AddRenderOperationAsync(_fitToScreen, renderSetting);
        }

        public Task<IRenderResult> AddRenderOperationLowAsync(RenderSetting renderSetting)
        {
            return AddRenderOperationAsync(_low, renderSetting);
        }

        /// <summary>
        /// While the image is moved the zoom view is not rendered, unless the render is forced.
        /// </summary>
        public Task<IRenderResult> AddRenderOperationZoomAsync(RenderSetting renderSetting, bool isForceRender = false)
        {
            if (!_isRenderZoom && !isForceRender)
            {
                // A skipped render completes at once with null, so callers must treat null as
                // nothing rendered.
                return Task.FromResult<IRenderResult>(null);
            }

            return AddRenderOperationAsync(_zoom, renderSetting);
        }

        public Task<IRenderResult> AddRenderOperationCloneAndStampAsync(RenderSetting renderSetting)
        {
            // Goes through AddRenderOperationAsync, so outside the mode the null processing gives
            // a null result.
            return AddRenderOperationAsync(_cloneAndStamp, renderSetting);
        }

        public Task<IRenderResult> AddRenderOperationEraseAsync(RenderSetting renderSetting)
        {
            return AddRenderOperationAsync(_erase, renderSetting);
        }

        public Task<IRenderResult> AddRenderOperationCopyProcessingAsync(IProcessing processing, RenderSetting renderSetting)
        {
            // Skips both the null check and the _isAddRenderOperations switch, so a copy still
            // renders while view renders are stopped.
            return processing.EnqueueOperationAsync(new RenderOperation(_idGenerator, renderSetting));
        }

        public void StartAddRenderOperations()
        {
            _isAddRenderOperations = true;
        }

        public void StopAddRenderOperations()
        {
            _isAddRenderOperations = false;
        }

        public void IsRenderZoom(bool isRenderZoom)
        {
            _isRenderZoom = isRenderZoom;
        }

        /// <summary>
        /// The layer's mask is drawn over the zoom view while it is painted.
        /// </summary>
        public void SetRenderMaskZoom(uint idLayout, bool isRenderMask)
        {
            _zoom.SetRenderMask(idLayout, isRenderMask);
        }

        public void SetRenderMaskErase(uint idLayout, bool isRenderMask)
        {
            (_erase as IProcessingExtended)?.SetRenderMask(idLayout, isRenderMask);
        }

        public void EnterCloneAndStampMode(IProcessing cloneAndStampProcessing)
        {
            // Subscribes the tool's processing to this manager's events and makes it dispose
            // itself when stopped; any processing set before is replaced without being stopped
            // here.
            _cloneAndStamp = EnterToolMode(cloneAndStampProcessing);
        }

        public void ExitCloneAndStampMode()
        {
            // Stopping sets off the self-dispose set in EnterToolMode; clearing the field then
            // makes later tool operations be dropped, cancelled or rendered as null.
            ExitToolMode(_cloneAndStamp);
            _cloneAndStamp = null;
        }

        public void EnterEraseMode(IProcessing eraseProcessing)
        {
            _erase = EnterToolMode(eraseProcessing);
        }

        public void ExitEraseMode()
        {
            ExitToolMode(_erase);
            _erase = null;
        }

        public void SetImageProcessorUpdateCallback(Action action)
        {
            _editProcessings.ForEach(processing => processing.SetMiplImageProcessorUpdateCallback(action));
        }

        /// <summary>
        /// A copy made for an export or a crop preview; it is stopped with the document's
        /// processings unless unregistered first.
        /// </summary>
        public void RegisterProcessing(IProcessing processing)
        {
            lock (_sync)
            {
                _copyProcessings.Add(processing);
            }
        }

        public void UnregisterProcessing(IProcessing processing)
        {
            lock (_sync)
            {
                _copyProcessings.Remove(processing);
            }
        }

        /// <summary>
        /// A new processing with a copy of the processing's engine processor, so it renders the
        /// edits made so far; it is registered.
        /// </summary>
        public IProcessing CreateCopyProcessing(IProcessingExtended processing, ProcessingTypeEnum type, IProcessingSettings settings)
        {
            Processing copy = new Processing(processing.CopyMiplImageProcessor(), type, settings);
            // Copies dispose themselves once stopped and are not counted toward
            // AllProcessingsStopped.
            copy.ProcessingStopped = stopped => stopped.Dispose();
            RegisterProcessing(copy);
            return copy;
        }

        public IProcessing CloneProcessingForAnotherProcessor(IProcessingExtended processing, IProcessingSettings settings)
        {
            // Unlike CreateCopyProcessing, this copy is neither registered nor subscribed, so
            // StopProcessings stops it only while it is the current clone and stamp processing.
            return new Processing(processing.CopyMiplImageProcessor(), ProcessingTypeEnum.CloneAndStamp, settings);
        }

        /// <summary>
        /// The action gets the render results of that processing type only.
        /// </summary>
        public void SubscribeOnRenderFinished(Action<IRenderResult> renderFinished, ProcessingTypeEnum processingType)
        {
            lock (_sync)
            {
                _renderFinishedByType.TryGetValue(processingType, out Action<IRenderResult> actions);
                // Delegate + combines the two; with no entry yet, null plus the action is the
                // action itself. There is no removal, and subscribing the same action twice makes
                // it run twice per result.
                _renderFinishedByType[processingType] = actions + renderFinished;
            }
        }

        /// <summary>
        /// Renders running in the view processings are given up.
        /// </summary>
        public void ClearRender()
        {
            // The main processing keeps running, so full-size work is not aborted.
            _fitToScreen.AbortProcessing();
            _zoom.AbortProcessing();
            _low.AbortProcessing();
        }

        /// <summary>
        /// Stops every processing once; AllProcessingsStopped follows when the four edit
        /// processings have finished their queues.
        /// </summary>
        public void StopProcessings()
        {
            List<IProcessing> copies;
            lock (_sync)
            {
                // Second and later calls return here and change nothing.
                if (_isStopped)
                {
                    return;
                }

                _isStopped = true;
                // A snapshot is taken under the lock, so the copies are stopped after _sync has
                // been released.
                copies = _copyProcessings.ToList();
                _copyProcessings.Clear();
            }

            // Tools are stopped first, then the registered copies, then the four edit processings.
            ExitCloneAndStampMode();
            ExitEraseMode();
            copies.ForEach(copy => copy.StopProcessing());
            _editProcessings.ForEach(processing => processing.StopProcessing());
        }

        private void Subscribe(IProcessing processing)
        {
            // The lambdas read the event when they are raised, so handlers added after Subscribe
            // are still called.
            processing.RenderStarted = setting => RenderStarted?.Invoke(setting);
            processing.RenderFinished = OnRenderFinished;
            processing.OperationFailed = args => OperationFailed?.Invoke(args);
        }

        private void OnRenderFinished(IRenderResult result)
        {
            // Global handlers run before the per-type ones, and both get the same result; a Zoom
            // result, for example, reaches only those subscribed with Zoom.
            RenderFinished?.Invoke(result);
            Action<IRenderResult> actions;
            lock (_sync)
            {
                // Read under the lock and invoked after it is released, so a subscriber called
                // here can subscribe again without blocking on _sync.
                _renderFinishedByType.TryGetValue(result.ProcessingType, out actions);
            }

            actions?.Invoke(result);
        }

        private Task<IRenderResult> AddRenderOperationAsync(IProcessing processing, RenderSetting renderSetting)
        {
            // A null processing covers a tool outside its mode; the switch covers the time between
            // StopAddRenderOperations and StartAddRenderOperations.
            if (processing == null || !_isAddRenderOperations)
            {
                return Task.FromResult<IRenderResult>(null);
            }

            return processing.EnqueueOperationAsync(new RenderOperation(_idGenerator, renderSetting));
        }

        private static Task<T> EnqueueToolOperationAsync<T>(IProcessing processing, ProcessingOperationWaitable<T> operation)
        {
            if (processing == null)
            {
                // The operation is cancelled and its own task returned, so an awaiting caller sees
                // a cancellation instead of a task that never completes.
                operation.Cancel();
                return operation.Task;
            }

            return processing.EnqueueOperationAsync(operation);
        }

        private IProcessing EnterToolMode(IProcessing processing)
        {
            Subscribe(processing);
            // Tool processings dispose themselves when stopped, and ExitToolMode only has to stop
            // them.
            processing.ProcessingStopped = stopped => stopped.Dispose();
            return processing;
        }

        private static void ExitToolMode(IProcessing processing)
        {
            processing?.StopProcessing();
        }

        private void OnEditProcessingStopped(IProcessing processing)
        {
            // Each edit processing is disposed in its own callback before it is counted.
            processing.Dispose();
            bool isAllStopped;
            lock (_sync)
            {
                _stoppedCount++;
                // After three callbacks the count is 3 and nothing is raised; the fourth makes it
                // 4, equal to the list's count, so AllProcessingsStopped is raised on that
                // callback's thread.
                isAllStopped = _stoppedCount == _editProcessings.Count;
            }

            if (isAllStopped)
            {
                AllProcessingsStopped?.Invoke();
            }
        }
    }
}
