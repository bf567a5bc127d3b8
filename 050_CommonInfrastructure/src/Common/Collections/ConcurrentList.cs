namespace Common.Infrastructure.Common.Collections
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;

    /// <summary>
    /// The class ConcurrentList
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <seealso cref="System.Collections.Generic.IList{T}" />
    /// <seealso cref="System.Collections.Generic.IReadOnlyCollection{T}" />
    /// Implements the <see cref="IList{T}" />
    /// Implements the <see cref="IConcurrentReadOnlyCollection{T}" />
    public class ConcurrentList<T> : IList<T>, IConcurrentReadOnlyCollection<T>
    {
        /// <summary>
        /// Every read and write of this list must go through _syncLock.
        /// </summary>
        private readonly List<T> _innerList;
        private readonly ReaderWriterLockSlim _syncLock;

        #region Ctors
        /// <summary>
        /// Initializes a new instance of the <see cref="ConcurrentList{T}"/> class.
        /// </summary>
        public ConcurrentList()
        {
            this._innerList = new List<T>();
            // Recursion is allowed, so a thread that already holds the lock can take it again
            // without deadlocking.
            this._syncLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConcurrentList{T}"/> class.
        /// </summary>
        /// <param name="enumerable">The enumerable.</param>
        public ConcurrentList(IEnumerable<T> enumerable)
        {
            // The constructor copies the source, so later changes to the enumerable do not show up
            // here. A null source throws.
            this._innerList = new List<T>(enumerable);
            this._syncLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
        } 
        #endregion

        /// <summary>
        /// Gets the number of elements in the collection.
        /// </summary>
        /// <returns>The number of elements in the collection. </returns>
        public int Count
        {
            get
            {
                // The count is only a snapshot. Another thread may change it as soon as the lock
                // is released.
                this._syncLock.EnterReadLock();
                try
                {
                    return this._innerList.Count;
                }
                finally
                {
                    this._syncLock.ExitReadLock();
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the <see cref="T:System.Collections.Generic.ICollection`1" /> is read-only.
        /// </summary>
        /// <returns>true if the <see cref="T:System.Collections.Generic.ICollection`1" /> is read-only; otherwise, false.</returns>
        public bool IsReadOnly => false;

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>A <see cref="T:System.Collections.Generic.IEnumerator`1" /> that can be used to iterate through the collection.</returns>
        public IEnumerator<T> GetEnumerator()
        {
            this._syncLock.EnterReadLock();
            try
            {
                return new SafeEnumerator<T>(this._innerList.GetEnumerator(), this._syncLock);
            }
            finally
            {
                this._syncLock.ExitReadLock();
            }
        }

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>An <see cref="T:System.Collections.IEnumerator" /> object that can be used to iterate through the collection.</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        /// <summary>
        /// Adds an item to the <see cref="T:System.Collections.Generic.ICollection`1" />.
        /// </summary>
        /// <param name="item">The object to add to the <see cref="T:System.Collections.Generic.ICollection`1" />.</param>
        public void Add(T item)
        {
            this._syncLock.EnterWriteLock();
            try
            {
                this._innerList.Add(item);
            }
            finally
            {
                this._syncLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Removes all items from the <see cref="T:System.Collections.Generic.ICollection`1" />.
        /// </summary>
        public void Clear()
        {
            this._syncLock.EnterWriteLock();
            try
            {
                this._innerList.Clear();
            }
            finally
            {
                this._syncLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Determines whether the <see cref="T:System.Collections.Generic.ICollection`1" /> contains a specific value.
        /// </summary>
        /// <param name="item">The object to locate in the <see cref="T:System.Collections.Generic.ICollection`1" />.</param>
        /// <returns>
        /// true if item is found in the <see cref="T:System.Collections.Generic.ICollection`1" />; otherwise, false.
        /// </returns>
        public bool Contains(T item)
        {
            

            this._syncLock.EnterReadLock();
            try
            {
                return this._innerList.Contains(item);
            }
            finally
            {
                this._syncLock.ExitReadLock();
            }
        }

        /// <summary>
        /// Copies to.
        /// </summary>
        /// <param name="array">The array.</param>
        /// <param name="arrayIndex">Index of the array.</param>
        public void CopyTo(T[] array, int arrayIndex)
        {
            this._syncLock.EnterReadLock();
            try
            {
                // The array must have room from arrayIndex for the current count, or List.CopyTo
                // throws. A Count read earlier in a separate call may already be stale.
                this._innerList.CopyTo(array, arrayIndex);
            }
            finally
            {
                this._syncLock.ExitReadLock();
            }
        }

        /// <summary>
        /// Removes the first occurrence of a specific object from the <see cref="T:System.Collections.Generic.ICollection`1" />.
        /// </summary>
        /// <param name="item">The object to remove from the <see cref="T:System.Collections.Generic.ICollection`1" />.</param>
        /// <returns>
        /// true if item was successfully removed from the <see cref="T:System.Collections.Generic.ICollection`1" />; otherwise, false. This method also
        /// returns false if item is not found in the original <see cref="T:System.Collections.Generic.ICollection`1" />.
        /// </returns>
        public bool Remove(T item)
        {
            this._syncLock.EnterWriteLock();
            try
            {
                return this._innerList.Remove(item);
            }
            finally
            {
                this._syncLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Determines the index of a specific item in the <see cref="T:System.Collections.Generic.IList`1" />.
        /// </summary>
        /// <param name="item">The object to locate in the <see cref="T:System.Collections.Generic.IList`1" />.</param>
        /// <returns>
        /// The index of item if found in the list; otherwise, -1.
        /// </returns>
        public int IndexOf(T item)
        {
            this._syncLock.EnterReadLock();
            try
            {
                // Returns -1 when the item is absent. The index can be stale once the lock is
                // released.
                return this._innerList.IndexOf(item);
            }
            finally
            {
                this._syncLock.ExitReadLock();
            }
        }

        /// <summary>
        /// Inserts an item to the <see cref="T:System.Collections.Generic.IList`1" /> at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which item should be inserted.</param>
        /// <param name="item">The object to insert into the <see cref="T:System.Collections.Generic.IList`1" />.</param>
        public void Insert(int index, T item)
        {
            this._syncLock.EnterWriteLock();
            try
            {
                // The index may be anywhere from 0 to Count inclusive. Any other index throws
                // ArgumentOutOfRangeException, and finally still releases the lock.
                this._innerList.Insert(index, item);
            }
            finally
            {
                this._syncLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Removes the <see cref="T:System.Collections.Generic.IList`1" /> item at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the item to remove.</param>
        public void RemoveAt(int index)
        {
            this._syncLock.EnterWriteLock();
            try
            {
                this._innerList.RemoveAt(index);
            }
            finally
            {
                this._syncLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Gets the safe copy.
        /// </summary>
        /// <returns>IEnumerable&lt;T&gt;.</returns>
        public IEnumerable<T> GetSafeCopy()
        {
            this._syncLock.EnterReadLock();
            try
            {
                // ToList copies the items while the read lock is held. Callers can then enumerate
                // the copy without the lock, and later writes do not affect it.
                return this._innerList.ToList();
            }
            finally
            {
                this._syncLock.ExitReadLock();
            }
        }

        /// <summary>
        /// Gets or sets the element at the specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>T.</returns>
        public T this[int index]
        {
            get
            {
                this._syncLock.EnterReadLock();
                try
                {
                    // An out-of-range index throws, but finally still releases the read lock.
                    return this._innerList[index];
                }
                finally
                {
                    this._syncLock.ExitReadLock();
                }
            }
            set
            {
                this._syncLock.EnterWriteLock();
                try
                {
                    this._innerList[index] = value;
                }
                finally
                {
                    this._syncLock.ExitWriteLock();
                }
            }
        }
    }
}
