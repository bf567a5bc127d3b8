using System.Threading;
using Common.Core.Tasks.OperationItems;

namespace Common.Core.Tasks.Processors
{
    /// <summary>
    /// Represents non-resident operation provider.
    /// This provider is used if non resident thread are needed.
    /// Non resident thread dies if >ThreadIdleTimeout<specific time> passes without any new job executed .
    /// </summary>
    public class NonResidentOperationsProcessor : OperationsProcessorBase
    {
        #region Fields

        private readonly StableTimer _idleTimer;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="threadPriority">
        /// Thread priority. The priority is used to create thread.
        /// </param>
        /// <param name="operationProvider">
        /// Provides access to queue or something that storing operations.
        /// </param>
        /// <param name="idleTimeout">Idle timeout</param>
        public NonResidentOperationsProcessor(
            ThreadPriority threadPriority,
            IOperationItemProvider operationProvider,
            System.TimeSpan idleTimeout)
            : base(threadPriority, operationProvider)
        {
#pragma warning disable S3132 // Constructor calls overridable methods
            // The timer's tick terminates this processor, so an idle thread exits after the idle
            // timeout and is restarted by the base class when new work arrives.
            _idleTimer = new StableTimer(idleTimeout, IdleTimerTick);
#pragma warning restore S3132 // Constructor calls overridable methods
            StartThread();
        }

        #endregion

        #region Public methods

        /// <inheritdoc />
        public override void StopAndTerminate()
        {
            // The token is cancelled first so the loop exits; the timer is then stopped so it
            // cannot fire again for a thread that is already ending.
            base.StopAndTerminate();            // stop work
            _idleTimer.Stop();                  // stop idle timer
        }

        #endregion

        #region Protected methods

        /// <inheritdoc />
        protected override void OnAllOperationsFinished()
        {
            // Called at the top of every loop pass, including idle spins; Start does nothing while
            // the timer is already armed, so the deadline counts from the first idle pass.
            _idleTimer.Start();     // start idle timeout
        }

        /// <inheritdoc />
        protected override void OnOperationExecutionStarted()
        {
            // Called before each operation runs, so a long operation is never cut short by the
            // idle timeout.
            _idleTimer.Stop();      // reset idle timeout
        }

        #endregion

        #region Private methods

        // idle timer tick callback
        private void IdleTimerTick()
        {
            StopAndTerminate();
        }

        #endregion
    }
}
