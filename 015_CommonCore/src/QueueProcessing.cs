using System;
using System.Collections.Generic;
using System.Threading;

namespace Common.Core
{
    /// <summary>
    /// Queue of operations run one after another on its own background thread against one
    /// manager. StopProcessing lets the queue drain and end; Dispose releases the signal.
    /// </summary>
    public abstract class QueueProcessing<T> : IDisposable
    {
        private readonly Thread _thread;
        private volatile bool _cleanProcessing;

        protected QueueProcessing(T processingManager)
        {
            ProcessingManager = processingManager;
            _thread = new Thread(RunQueue) { IsBackground = true, Name = GetType().Name };
            _thread.Start();
        }

        protected T ProcessingManager { get; }

        protected List<Operation<T>> Operations { get; } = new List<Operation<T>>();

        protected object QueueLock { get; } = new object();

        protected ManualResetEventSlim OperationQueued { get; } = new ManualResetEventSlim(false);

        protected bool CleanProcessing => _cleanProcessing;

        protected int OperationsCount
        {
            get
            {
                lock (QueueLock)
                {
                    return Operations.Count;
                }
            }
        }

        public abstract void Enqueue(Operation<T> operation);

        public abstract void Enqueue(IEnumerable<Operation<T>> operations);

        /// <summary>
        /// Operations already queued still run; new ones are refused.
        /// </summary>
        public void StopProcessing()
        {
            _cleanProcessing = true;
            OperationQueued.Set();
        }

        public void Dispose()
        {
            StopProcessing();
        }

        protected abstract void RunQueue();

        protected abstract void ExecuteOperations();
    }
}
