using System;
using System.Threading;
using Common.Core.Tasks.OperationItems;
using Common.Infrastructure.Logics.Loggers;

namespace Common.Core.Tasks.Processors
{
    /// <summary>
    /// Runs operations from a provider on one dedicated background thread; an event from the
    /// provider wakes the thread, or restarts it if it has ended.
    /// </summary>
    public abstract class OperationsProcessorBase : IDisposable
    {
        #region Fields

        private readonly ManualResetEventSlim _isWorkAvailable;
        private CancellationTokenSource _stopThreadTokenSource;
        private Thread _thread;
        private readonly object _startThreadLock = new object();

        private volatile bool _disposed;

        #endregion

        #region Properties

        /// <summary>
        /// Id of tech thread. This thread running the execution
        /// </summary>
        public int Id => _thread.ManagedThreadId;

        /// <summary>
        /// True, if thread is alive, false - otherwise
        /// </summary>
        public bool IsAlive => _thread != null && _thread.IsAlive;

        /// <summary>
        /// Timeout to spin before going to sleep.
        /// </summary>
        public TimeSpan IdleSpinTimeout { get; } = TimeSpan.FromMilliseconds(300);

        /// <summary>
        /// Thread priority
        /// </summary>
        protected readonly ThreadPriority ThreadPriority;

        /// <summary>
        /// Operation provider
        /// </summary>
        protected readonly IOperationItemProvider OperationProvider;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="threadPriority">
        /// Thread priority. The priority is used to create thread.
        /// </param>
        /// <param name="operationProvider">
        /// Provides access to queue or something that storing operations.
        /// </param>
        public OperationsProcessorBase(ThreadPriority threadPriority, IOperationItemProvider operationProvider)
        {
            ThreadPriority = threadPriority;
            _isWorkAvailable = new ManualResetEventSlim();
            OperationProvider = operationProvider;
            // The provider holds a reference to this instance until Dispose unsubscribes.
            OperationProvider.NextItemAvailable += OnNewOperationAvailable;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Терминировать поток
        /// </summary>
        public virtual void StopAndTerminate()
        {
            // Only signals cancellation; the thread leaves after it finishes its current batch of
            // operations.
            _stopThreadTokenSource?.Cancel();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Protected methods

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed) return;

            if (disposing)
            {
                OperationProvider.NextItemAvailable -= OnNewOperationAvailable;
                // Cancels and then sets the event, so a thread waiting for work notices the
                // cancellation at once.
                StopAndTerminate();
                WakeUpQueueRunner();
            }

            _disposed = true;
        }

        /// <summary>
        /// Raised when all operations finished
        /// </summary>
        protected virtual void OnAllOperationsFinished()
        {
        }

        /// <summary>
        /// Raised when an execution started. One per time.
        /// </summary>
        protected virtual void OnOperationExecutionStarted()
        {
        }

        /// <summary>
        /// Raised when a new operation available
        /// </summary>
        protected virtual void OnNewOperationAvailable()
        {
            // Restarts a thread that has ended, for example after an idle timeout, with a fresh
            // cancellation token.
            lock (_startThreadLock)
            {
                if (!IsAlive)
                    StartThread();
            }

            WakeUpQueueRunner();
        }

        /// <summary>
        /// Starts resident thread
        /// </summary>
        protected void StartThread()
        {
            // A new token source is needed because a cancelled token would make the new thread's
            // loop end at once.
            _stopThreadTokenSource = new CancellationTokenSource();
            CreateThread();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Set ManualResetEvent to unlock thread if it sleeps
        /// </summary>
        private void WakeUpQueueRunner()
        {
            _isWorkAvailable?.Set();
        }

        /// <summary>
        /// Creates new thread.
        /// </summary>
        private void CreateThread()
        {
            _thread = null;
            // Marked as a background thread so it does not keep the process alive at shutdown.
            var thread = new Thread(RunQueue) {IsBackground = true, Priority = ThreadPriority};
            thread.Start();
            _thread = thread;
        }

        /// <summary>
        /// Dequeues a new Task from the queue and executes it.
        /// </summary>
        private void RunQueue()
        {
            if (_disposed)
                return;

            // Waits in slices of IdleSpinTimeout, so cancellation is noticed within about 300 ms
            // even when no wake-up arrives.
            while (!_stopThreadTokenSource.Token.IsCancellationRequested)
            {
                OnAllOperationsFinished();

                if (!_isWorkAvailable.Wait(IdleSpinTimeout)) continue;

                // The event is reset before the provider is drained, so an item added during
                // draining sets it again and is not missed.
                _isWorkAvailable.Reset();

                // Drains every available operation before waiting again.
                while (OperationProvider.TryGetNext(out var operation))
                {
                    if (_disposed)
                        return;

                    ExecuteOperation(operation);
                }
            }
        }

        /// <summary>
        /// Executes operation.
        /// </summary>
        /// <param name="operation">Operation</param>
        private void ExecuteOperation(IOperationItem operation)
        {
            OnOperationExecutionStarted();
            try
            {
                operation.Execute();
            }
            catch (OperationCanceledException)
            {
                // Cancellation is reported through the event instead of being logged as a failure.
                operation.RaiseOperationCanceled();
            }
            catch (Exception e)
            {
                // Other exceptions are logged and passed to subscribers, so one failing operation
                // never stops the worker thread.
                Log.Warning(e);
                operation.RaiseOperationFailed(e);
            }
        }

        #endregion
    }
}
