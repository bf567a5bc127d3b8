using System;
using System.Collections.Generic;
using System.Linq;

namespace Common.Core.Tasks.OperationItems
{
    /// <summary>
    /// One queue of operations per priority level. Within a queue the lowest sub-priority comes
    /// out first, and equal sub-priorities come out in the order they went in.
    /// </summary>
    public class OperationsPool
    {
        private readonly object _sync = new object();
        private readonly Dictionary<int, List<Entry>> _queues = new Dictionary<int, List<Entry>>();
        private readonly Dictionary<int, Action> _subscribers = new Dictionary<int, Action>();
        private long _sequence;

        public OperationsPool(IEnumerable<int> priorities)
        {
            foreach (var priority in priorities)
            {
                _queues[priority] = new List<Entry>();
            }
        }

        /// <summary>
        /// The operation goes to the queue of its own priority; the listeners of that queue are
        /// told afterwards.
        /// </summary>
        public void Enqueue(IOperationItem operation, float subPriority)
        {
            if (operation == null)
            {
                return;
            }

            Action subscriber;
            lock (_sync)
            {
                GetQueue(operation.Priority).Add(new Entry(operation, subPriority, _sequence++));
                _subscribers.TryGetValue(operation.Priority, out subscriber);
            }

            subscriber?.Invoke();
        }

        /// <summary>
        /// With isPeek the first operation is only looked at and stays queued.
        /// </summary>
        public bool TryDequeue(out IOperationItem operation, int priority, bool isPeek)
        {
            lock (_sync)
            {
                var queue = GetQueue(priority);
                var first = queue.OrderBy(x => x.SubPriority).ThenBy(x => x.Sequence).FirstOrDefault();
                operation = first?.Operation;
                if (first != null && !isPeek)
                {
                    queue.Remove(first);
                }

                return operation != null;
            }
        }

        public bool IsEmpty(int priority)
        {
            lock (_sync)
            {
                return GetQueue(priority).Count == 0;
            }
        }

        /// <summary>
        /// Moves a queued operation, found by its ID, to another place in its queue; false when
        /// no queued operation has that ID.
        /// </summary>
        public bool ChangeSubPriority(string operationKey, float newSubPriority)
        {
            lock (_sync)
            {
                foreach (var queue in _queues.Values)
                {
                    var entry = queue.FirstOrDefault(x => x.Operation.Id == operationKey);
                    if (entry != null)
                    {
                        entry.SubPriority = newSubPriority;
                        return true;
                    }
                }

                return false;
            }
        }

        public void Subscribe(int priority, Action callback)
        {
            lock (_sync)
            {
                _subscribers.TryGetValue(priority, out var subscriber);
                _subscribers[priority] = subscriber + callback;
            }
        }

        public void Unsubscribe(int priority, Action callback)
        {
            lock (_sync)
            {
                if (_subscribers.TryGetValue(priority, out var subscriber))
                {
                    _subscribers[priority] = subscriber - callback;
                }
            }
        }

        public void ClearQueue(int priority)
        {
            lock (_sync)
            {
                GetQueue(priority).Clear();
            }
        }

        public void ClearPool()
        {
            lock (_sync)
            {
                foreach (var queue in _queues.Values)
                {
                    queue.Clear();
                }
            }
        }

        private List<Entry> GetQueue(int priority)
        {
            if (!_queues.TryGetValue(priority, out var queue))
            {
                queue = new List<Entry>();
                _queues[priority] = queue;
            }

            return queue;
        }

        private class Entry
        {
            public Entry(IOperationItem operation, float subPriority, long sequence)
            {
                Operation = operation;
                SubPriority = subPriority;
                Sequence = sequence;
            }

            public IOperationItem Operation { get; }

            public float SubPriority { get; set; }

            public long Sequence { get; }
        }
    }
}
