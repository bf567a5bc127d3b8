using System;
using System.Threading;

namespace Common.Core.Tasks
{
    /// <summary>
    ///  Represents a timer that does not accumulate delays over time.
    /// </summary>
    internal class StableTimer
    {
        #region Fields

        private volatile bool _isRunning;
        private readonly long _timeoutMilliseconds;
        private readonly Timer _idleTimer;

        #endregion

        #region Properties

        /// <summary>
        /// Period when reset timer if no tasks are available
        /// </summary>
        public Action Tick { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="StableTimer"/>.
        /// </summary>
        /// <param name="timeout">The time to wait before the first invocation of the method.</param>
        /// <param name="tick">Tick delegate</param>
        public StableTimer(TimeSpan timeout, Action tick)
        {
            _isRunning = false; // current state of the timer - running or not
            // Fractional milliseconds are truncated; for example, 1.9 ms becomes 1 ms.
            _timeoutMilliseconds = (long) timeout.TotalMilliseconds;

            // create timer
            _idleTimer = new Timer(IdleTimerTick);
            Tick = tick;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Stops timer. Sets 'Disable' state. Timer will not be executed.
        /// </summary>
        public void Stop()
        {
            if (!_isRunning)
                return;

            // Disarms both the due time and the period, so no further callbacks are scheduled
            // after Stop returns.
            _idleTimer.Change(Timeout.Infinite, Timeout.Infinite);
            _isRunning = false;
        }

        /// <summary>
        /// Starts or restarts timer. Sets 'Enable' state. it could be executed
        /// </summary>
        public void Start()
        {
            // Start does not restart a running timer, so repeated Start calls do not push the
            // deadline back.
            if (_isRunning)
                return;

            // Arms a single shot: a due time of one timeout and an infinite period, so Tick fires
            // at most once per Start.
            _idleTimer.Change(_timeoutMilliseconds, Timeout.Infinite);
            _isRunning = true;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Calls the delegate
        /// </summary>
        /// <param name="a">not in use</param>
        private void IdleTimerTick(object a)
        {
            // Runs on a thread-pool thread, and _isRunning stays true afterwards, so Start does
            // nothing until Stop is called.
            Tick?.Invoke();
        }

        #endregion
    }
}
