using System.Threading;
using Common.Core.Interfaces;

namespace Common.Core.Processing
{
    /// <summary>
    /// Thread-safe ids that increase from long.MinValue + 1.
    /// </summary>
    public class OperationIdGenerator: IOperationIdGenerator
    {
        private long _lastID = long.MinValue;

        public long GetId()
        {
            // Increment _id only if it is less than max value
            if (Interlocked.CompareExchange(ref _lastID, long.MinValue, long.MaxValue) == long.MaxValue)
            {
                return long.MaxValue;
            }
            return Interlocked.Increment(ref _lastID);
        }
    }
}
