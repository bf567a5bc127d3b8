/*
 * Runs image processing through one main processing object, which is either injected or built as a
 * Preset processing from the application's processing settings. Every main-queue enqueue call,
 * whether single, batched or awaitable, goes to that object. The zoom, low, fit-to-screen, clone
 * and stamp, and erase members throw instead of queuing. The main processing's stop callback is
 * OnProcessingStopped, which disposes the stopped processing and raises AllProcessingsStopped.
 * StopProcessings, which Dispose also calls, stops and disposes the main processing once, and
 * later calls return at once.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Core.Containers;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Settings;
using Common.Core.Operations;
using Common.Core.Processing;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Unity;

namespace Common.Core.Managers.SpecialProcessing
{
    /// <summary>
    /// Менеджер обработчиков специальных операций (zoom, эффекты фильтра, малая картинка, средняя диагональ)
    /// </summary>
    public class SimpleProcessingManager : IProcessingManager
    {
        /// <summary>
        /// The only processing this manager holds, and every supported enqueue method and
        /// CreateCopyProcessing resolve to it.
        /// </summary>
        private readonly IProcessing _processingMain;

        /// <summary>
        /// Set by the first StopProcessings call, so the main processing is stopped and disposed at
        /// most once.
        /// </summary>
        private bool _isStopped;

        /// <summary>
        /// Инициализирует менеджер обработчиков
        /// </summary>
        /// <param name="processing">Обработчик высшего приоритета (работающий с большой картинкой),
        /// остальные обработчики - на основе его маски и коэффициентов</param>
        public SimpleProcessingManager(IProcessing processing)
        {
            _processingMain = processing.OrThrowIfNull(nameof(processing));
            // Hooks the stop callback, so when this processing stops it is disposed and
            // AllProcessingsStopped is raised.
            _processingMain.ProcessingStopped = OnProcessingStopped;
        }

        public SimpleProcessingManager()
        {
            // With no injected processing, builds a Preset-type one from the application-wide
            // processing settings.
            IProcessingSettings processingSettings = AppStorages.AppSettings.ProcessingSettings;
            _processingMain = new Processing.Processing(ProcessingTypeEnum.Preset, processingSettings);
            _processingMain.ProcessingStopped = OnProcessingStopped;
        }

        public event Action<IRenderSetting> RenderStarted;
        public event Action<IRenderResult> RenderFinished;
        public event Action AllProcessingsStopped;
        public event Action<IPropagateExceptionEventArgs<IDisposable>> OperationFailed;
        public event Action ImageLoadStateChanged;

        /// <summary>
        /// Disposing the manager is the same as stopping it, so the stopped flag also guards it.
        /// </summary>
        public void Dispose() => StopProcessings();
        /// <summary>
        /// With a single processing, the all-main variants behave the same as the main-only ones.
        /// </summary>
        public void EnqueueOperationAllMain(ProcessingOperation operation)
        {
            EnqueueOperationMain(operation);
        }

        public void EnqueueOperationsAllMain(IEnumerable<ProcessingOperation> operations)
        {
            _processingMain.EnqueueOperations(operations);
        }

        public void EnqueueOperationMain(ProcessingOperation operation)
        {
            _processingMain.EnqueueOperation(operation);
        }

        /// <summary>
        /// Returns an already completed task whose result is null, so awaiting callers get no
        /// render result instead of an exception.
        /// </summary>
        public Task<IRenderResult> AddRenderOperationFitToScreenAsync(RenderSetting renderSetting)
        {
            return Task.FromResult<IRenderResult>(null);
        }

        /// <summary>
        /// Останавливает рендеринг
        /// </summary>
        public void StopProcessings()
        {
            // Checked before stopping, so repeat calls do nothing, including a Dispose after an
            // explicit stop.
            if (_isStopped) return;
            _isStopped = true;
            _processingMain.StopProcessing();
            _processingMain?.Dispose();
        }

        /// <summary>
        /// Добавляем новую операцию в очередь основного потайного рендеринга
        /// </summary>
        /// <param name="operation">операция</param>
        public void EnqueueMainOperation(ProcessingOperation operation)
        {
            _processingMain.EnqueueOperation(operation);
        }

        /// <summary>
        /// Добавляеет новую операцию в очередь финального (на весь экран) обработчика
        /// </summary>
        /// <param name="operation">операция</param>
        public void EnqueueOperationFitToScreen(ProcessingOperation operation)
        {
            // Only the main queue exists here, so this and the other non-main queue and render
            // methods throw NotSupportedException.
            throw new NotSupportedException();
        }

        public void EnqueueOperationZoomAsync(ProcessingOperation operation)
        {
            throw new NotSupportedException();
        }

        public void EnqueueOperationLow(ProcessingOperation operation)
        {
            throw new NotSupportedException();
        }

        public void EnqueueOperationCloneAndStamp(ProcessingOperation operation)
        {
            throw new NotSupportedException();
        }

        public void EnqueueOperationsZoom(IEnumerable<ProcessingOperation> operations)
        {
            throw new NotSupportedException();
        }

        public void EnqueueOperationsLow(IEnumerable<ProcessingOperation> operations)
        {
            throw new NotSupportedException();
        }

        public void EnqueueOperationsCloneAndStamp(IEnumerable<ProcessingOperation> operations)
        {
            throw new NotSupportedException();
        }

        public void StartAddRenderOperations()
        {
            throw new NotSupportedException();
        }

        public void StopAddRenderOperations()
        {
            throw new NotSupportedException();
        }

        public Task<IRenderResult> AddRenderOperationLowAsync(RenderSetting renderSetting)
        {
            throw new NotSupportedException();
        }

        public Task<IRenderResult> AddRenderOperationZoomAsync(RenderSetting renderSetting, bool isForceRender = false)
        {
            throw new NotSupportedException();
        }

        public Task<IRenderResult> AddRenderOperationCloneAndStampAsync(RenderSetting renderSetting)
        {
            throw new NotSupportedException();
        }

        public Task<IRenderResult> AddRenderOperationCopyProcessingAsync(IProcessing processing, RenderSetting renderSetting)
        {
            throw new NotSupportedException();
        }

        public void IsRenderZoom(bool isRenderZoom)
        {
            throw new NotSupportedException();
        }

        public void SetRenderMaskZoom(uint idLayout, bool isRenderMask)
        {
            throw new NotSupportedException();
        }

        public void EnterCloneAndStampMode(IProcessing cloneAndStampProcessing)
        {
            throw new NotSupportedException();
        }

        public void ExitCloneAndStampMode()
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public void SetImageProcessorUpdateCallback(Action action)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Accepts and ignores the processing, because the manager keeps no list of processings to
        /// add to or remove from.
        /// </summary>
        public void RegisterProcessing(IProcessing processing)
        {

        }

        public void UnregisterProcessing(IProcessing processing)
        {
           
        }

        /// <summary>
        /// Ignores all three arguments and returns the main processing itself, so the caller gets
        /// the same object, not a copy.
        /// </summary>
        public IProcessing CreateCopyProcessing(IProcessingExtended processing, ProcessingTypeEnum type, IProcessingSettings settings)
        {
            return _processingMain;
        }

        public void SubscribeOnRenderFinished(Action<IRenderResult> renderFinished, ProcessingTypeEnum processingType)
        {
            throw new NotSupportedException();
        }

        public void ClearRender()
        {
            throw new NotSupportedException();
        }

        public void ExitEraseMode()
        {
            // The erase-mode, erase-queue and waitable non-main members throw
            // NotImplementedException rather than NotSupportedException.
            throw new NotImplementedException();
        }

        public void EnqueueOperationErase(ProcessingOperation operation)
        {
            throw new NotImplementedException();
        }

        public void EnqueueOperationsErase(IEnumerable<ProcessingOperation> operations)
        {
            throw new NotImplementedException();
        }

        public Task<IRenderResult> AddRenderOperationEraseAsync(RenderSetting renderSetting)
        {
            throw new NotImplementedException();
        }

        public void SetRenderMaskErase(uint idLayout, bool isRenderMask)
        {
            throw new NotImplementedException();
        }

        public void EnterEraseMode(IProcessing eraseProcessing)
        {
            throw new NotImplementedException();
        }

        //Waitable
        public Task<T> EnqueueOperationFitToScreenAsync<T>(ProcessingOperationWaitable<T> operation)
        {
            throw new NotImplementedException();
        }

        public Task<T> EnqueueOperationZoomAsync<T>(ProcessingOperationWaitable<T> operation)
        {
            throw new NotImplementedException();
        }

        public Task<T> EnqueueOperationLowAsync<T>(ProcessingOperationWaitable<T> operation)
        {
            throw new NotImplementedException();
        }

        public Task<T> EnqueueOperationCloneAndStampAsync<T>(ProcessingOperationWaitable<T> operation)
        {
            throw new NotImplementedException();
        }

        public Task<T> EnqueueOperationEraseAsync<T>(ProcessingOperationWaitable<T> operation)
        {
            throw new NotImplementedException();
        }

        public Task<T> EnqueueOperationMainAsync<T>(ProcessingOperationWaitable<T> operation)
        {
            // The operation's own task is taken before enqueuing and returned, so the caller
            // awaits that task, not anything returned by the enqueue call.
            var result = operation.Task;
            _processingMain.EnqueueOperationAsync(operation);
            return result;
        }

        public IProcessing CloneProcessingForAnotherProcessor(IProcessingExtended processing, IProcessingSettings settings)
        {
            // Both arguments are required, and a null processing or null settings throws
            // ArgumentNullException before anything is built.
            if (processing == null) throw new ArgumentNullException(nameof(processing));
            if (settings == null) throw new ArgumentNullException(nameof(settings));

            // Unlike CreateCopyProcessing, this builds a new CloneAndStamp-type processing from
            // the given settings and the image processor returned by CopyMiplImageProcessor.
            return new Processing.Processing(processing.CopyMiplImageProcessor(), ProcessingTypeEnum.CloneAndStamp, settings);
        }

        private void OnProcessingStopped(IProcessing processing)
        {
            // Disposes whichever processing reported stopping, then raises AllProcessingsStopped,
            // since with one processing a single stop means all have stopped.
            processing.Dispose();
            AllProcessingsStopped?.Invoke();
        }
    }
}
