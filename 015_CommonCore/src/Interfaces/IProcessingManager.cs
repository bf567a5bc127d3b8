/*
 * Declares the manager over several processings: it raises their render, failure, stop and
 * image-load notifications as events, and routes operations and render requests to processings by
 * kind: main, fit-to-screen, zoom, low, clone-and-stamp and erase. Processings are added and
 * removed through RegisterProcessing and UnregisterProcessing, and copies are made from an
 * IProcessingExtended with a type and settings.
 */
using Common.Core.Interfaces.Settings;
using Common.Core.Operations;
using Common.Core.Processing;
using Common.Infrastructure.Enums;
using System.Collections.Generic;
using System.Threading.Tasks;
using System;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// Owns the processings of a document and routes operations and renders to their queues.
    /// </summary>
    public interface IProcessingManager : IDisposable
    {
        /// <summary>
        /// These are events, unlike the settable callbacks of IProcessing, so several handlers can
        /// subscribe.
        /// </summary>
        event Action<IRenderSetting> RenderStarted;

        event Action<IRenderResult> RenderFinished;

        event Action AllProcessingsStopped;

        event Action<IPropagateExceptionEventArgs<IDisposable>> OperationFailed;

        event Action ImageLoadStateChanged;

        /// <summary>
        /// Most queues have a single and a batch form; the batch forms take an IEnumerable of
        /// operations.
        /// </summary>
        void EnqueueOperationAllMain(ProcessingOperation operation);

        void EnqueueOperationsAllMain(IEnumerable<ProcessingOperation> operations);

        void EnqueueOperationMain(ProcessingOperation operation);

        /// <summary>
        /// Render requests return a Task of IRenderResult to await; the zoom one can be forced with
        /// isForceRender, which is false by default.
        /// </summary>
        Task<IRenderResult> AddRenderOperationFitToScreenAsync(RenderSetting renderSetting);

        void StopProcessings();

        void EnqueueMainOperation(ProcessingOperation operation);

        void EnqueueOperationFitToScreen(ProcessingOperation operation);

        void EnqueueOperationZoomAsync(ProcessingOperation operation);

        void EnqueueOperationLow(ProcessingOperation operation);

        void EnqueueOperationCloneAndStamp(ProcessingOperation operation);

        void EnqueueOperationsZoom(IEnumerable<ProcessingOperation> operations);

        void EnqueueOperationsLow(IEnumerable<ProcessingOperation> operations);

        void EnqueueOperationsCloneAndStamp(IEnumerable<ProcessingOperation> operations);

        void StartAddRenderOperations();

        void StopAddRenderOperations();

        Task<IRenderResult> AddRenderOperationLowAsync(RenderSetting renderSetting);

        Task<IRenderResult> AddRenderOperationZoomAsync(RenderSetting renderSetting, bool isForceRender = false);

        Task<IRenderResult> AddRenderOperationCloneAndStampAsync(RenderSetting renderSetting);

        /// <summary>
        /// Renders through a processing that is passed in, such as one that CreateCopyProcessing
        /// returns.
        /// </summary>
        Task<IRenderResult> AddRenderOperationCopyProcessingAsync(IProcessing processing, RenderSetting renderSetting);

        void IsRenderZoom(bool isRenderZoom);

        void SetRenderMaskZoom(uint idLayout, bool isRenderMask);

        /// <summary>
        /// Clone-and-stamp and erase each have an Enter call that takes the processing to use and
        /// an Exit call without arguments.
        /// </summary>
        void EnterCloneAndStampMode(IProcessing cloneAndStampProcessing);

        void ExitCloneAndStampMode();

        void SetImageProcessorUpdateCallback(Action action);

        void RegisterProcessing(IProcessing processing);

        void UnregisterProcessing(IProcessing processing);

        IProcessing CreateCopyProcessing(IProcessingExtended processing, ProcessingTypeEnum type, IProcessingSettings settings);

        /// <summary>
        /// Takes a handler together with the processing type it concerns.
        /// </summary>
        void SubscribeOnRenderFinished(Action<IRenderResult> renderFinished, ProcessingTypeEnum processingType);

        void ClearRender();

        void ExitEraseMode();

        void EnqueueOperationErase(ProcessingOperation operation);

        void EnqueueOperationsErase(IEnumerable<ProcessingOperation> operations);

        Task<IRenderResult> AddRenderOperationEraseAsync(RenderSetting renderSetting);

        void SetRenderMaskErase(uint idLayout, bool isRenderMask);

        void EnterEraseMode(IProcessing eraseProcessing);

        /// <summary>
        /// Each waitable form returns a Task of the operation's result type T, one per queue.
        /// </summary>
        Task<T> EnqueueOperationFitToScreenAsync<T>(ProcessingOperationWaitable<T> operation);

        Task<T> EnqueueOperationZoomAsync<T>(ProcessingOperationWaitable<T> operation);

        Task<T> EnqueueOperationLowAsync<T>(ProcessingOperationWaitable<T> operation);

        Task<T> EnqueueOperationCloneAndStampAsync<T>(ProcessingOperationWaitable<T> operation);

        Task<T> EnqueueOperationEraseAsync<T>(ProcessingOperationWaitable<T> operation);

        Task<T> EnqueueOperationMainAsync<T>(ProcessingOperationWaitable<T> operation);

        /// <summary>
        /// Like CreateCopyProcessing, but without a processing type parameter.
        /// </summary>
        IProcessing CloneProcessingForAnotherProcessor(IProcessingExtended processing, IProcessingSettings settings);
    }
}
