using System.Collections.Concurrent;

namespace Common.Infrastructure.Common.Collections
{
    /// <summary>
    /// A thread-safe set over the keys of a concurrent dictionary.
    /// </summary>
    public class ConcurrentHashSet<T>
    {
        private readonly ConcurrentDictionary<T, byte> _items = new ConcurrentDictionary<T, byte>();

        public bool IsEmpty => _items.IsEmpty;
    }
}
