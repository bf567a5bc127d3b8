/*
 * Keeps a bounded list without duplicates, ordered from oldest to most recently added, with every
 * operation under one lock.
 */
using System.Collections.Generic;
using System.Linq;
using NLog;

namespace Sydalin.DAM.Infrastructure.Common
{
    public class UniqueConcurrentList<T>
    {
        public int Limit { get; }
        private LinkedList<T> _linkedList;

        private readonly object _lockObj = new object();

        public UniqueConcurrentList(int limit)
        {
            Limit = limit;
            Init();
        }

        public void Add(T value)
        {
            lock (_lockObj)
            {
                // Re-adding an existing value moves it to the end instead of duplicating it;
                // Contains and Remove both scan the list.
                if (_linkedList.Contains(value))
                {
                    _linkedList.Remove(value);
                }

                _linkedList.AddLast(value);

                // The oldest items drop from the front: with Limit 3 holding A, B, C, adding D
                // leaves B, C, D; a Limit of zero empties the list after each Add.
                while (_linkedList.Count > Limit)
                {
                    _linkedList.RemoveFirst();
                }
            }
        }

        public void Clear()
        {
            lock (_lockObj)
            {
                _linkedList.Clear();
            }
        }

        public List<T> ToList()
        {
            lock (_lockObj)
            {
                // Returns a copy, so callers can iterate it without holding the lock.
                return _linkedList.ToList();
            }
        }

        private void Init()
        {
            _linkedList = new LinkedList<T>();
        }
    }
}
