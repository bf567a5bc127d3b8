/*
 * Holds a read lock on the given ReaderWriterLockSlim from construction until Dispose, so writers
 * using that lock wait while enumeration is in progress.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace Common.Infrastructure.Common.Collections
{
    public class SafeEnumerator<T> : IEnumerator<T>
    {
        private readonly IEnumerator<T> _enumerator;
        private readonly ReaderWriterLockSlim _lockSlim;

        public SafeEnumerator(IEnumerator<T> enumerator, ReaderWriterLockSlim lockSlim)
        {
            _lockSlim = lockSlim;
            _enumerator = enumerator;
            // The lock is taken here, so the caller must dispose, as foreach does, and on the same
            // thread, as ReaderWriterLockSlim requires.
            _lockSlim.EnterReadLock();
        }

        public void Dispose()
        {
            _lockSlim.ExitReadLock();
        }

        public bool MoveNext()
        {
            return _enumerator.MoveNext();
        }

        public void Reset()
        {
            _enumerator.Reset();
        }

        public T Current => _enumerator.Current;

        object IEnumerator.Current => Current;
    }
}
