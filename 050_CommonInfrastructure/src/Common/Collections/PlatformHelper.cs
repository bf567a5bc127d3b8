/*
 * Caches Environment.ProcessorCount and reads it again at most once every 30 seconds, timed with
 * Environment.TickCount.
 */
using System;

namespace Common.Infrastructure.Common.Collections
{
    internal static class PlatformHelper
    {
        private const int ProcessorCountRefreshIntervalMs = 30000;

        private static volatile int _processorCount;
        private static volatile int _lastProcessorCountRefreshTicks;

        internal static int ProcessorCount
        {
            get
            {
                var now = Environment.TickCount;
                // Zero means the count was never read, so the first call always refreshes. Ticks
                // of 40000 after a refresh at 5000 give 35000, which is at least 30000, so the
                // count is read again.
                if (_processorCount == 0 || now - _lastProcessorCountRefreshTicks >= ProcessorCountRefreshIntervalMs)
                {
                    _processorCount = Environment.ProcessorCount;
                    _lastProcessorCountRefreshTicks = now;
                }

                return _processorCount;
            }
        }
    }
}
