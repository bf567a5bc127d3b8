/*
 * Measures elapsed time with a Stopwatch that callers start, stop and reset, and logs the total
 * once at Trace level. FinishTrace stops the watch and writes the log entry only on its first
 * call. The lock keeps that one-time check correct across threads.
 */
using System.Diagnostics;
using System.Timers;
using NLog;

namespace Sydalin.DAM.Infrastructure.Common
{
    public class TimeTracer
    {
        private readonly Logger _logger = LogManager.GetCurrentClassLogger();
        private readonly string _traceName;
        private readonly Stopwatch _stopWatch;
        private double _totalMilliseconds;
        private bool _isFinished;

        private readonly object _sync = new object();

        public TimeTracer(string traceName)
        {
            _traceName = traceName;
            _stopWatch = new Stopwatch();
        }

        public void Start()
        {
            _stopWatch.Start();
        }

        public void Stop()
        {
            _stopWatch.Stop();
        }

        public void Reset()
        {
            _stopWatch.Reset();
        }

        public void FinishTrace()
        {
            lock (_sync)
            {
                // Later calls log nothing, even after Reset and Start, because _isFinished is
                // never cleared.
                if (!_isFinished)
                {
                    _isFinished = true;
                    Stop();
                    _totalMilliseconds = _stopWatch.Elapsed.TotalMilliseconds;
                    WriteToLog();
                }
            }
        }

        private void WriteToLog()
        {
            _logger.Trace($"\"{_traceName}\" finished. Total ms = {_totalMilliseconds}");
        }
    }
}
