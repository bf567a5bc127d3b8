/*
 * Declares one processing as its manager sees it: a Guid for identity, a processing type,
 * callbacks for render start and end, for stopping and for failed operations, and calls that queue
 * operations or abort or stop it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Core.Operations;
using Common.Infrastructure.Enums;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// One render pipeline with its own operation queue, as the processing manager drives it.
    /// </summary>
    public interface IProcessing : IDisposable
    {
        /// <summary>
        /// These are settable delegates rather than events, so a plain assignment replaces any
        /// handler already set.
        /// </summary>
        Action<IRenderSetting> RenderStarted { get; set; }

        Action<IRenderResult> RenderFinished { get; set; }

        Action<IProcessing> ProcessingStopped { get; set; }

        Action<IPropagateExceptionEventArgs<IDisposable>> OperationFailed { get; set; }

        Guid Guid { get; }

        bool IsProcessingStopped { get; }

        ProcessingTypeEnum ProcessingType { get; }

        void EnqueueOperations(IEnumerable<ProcessingOperation> operations);

        void EnqueueOperation(ProcessingOperation operation);

        Task<T> EnqueueOperationAsync<T>(ProcessingOperationWaitable<T> operation);

        bool GetCanAbortRendering();

        void AbortProcessing();

        void StopProcessing();
    }
}
