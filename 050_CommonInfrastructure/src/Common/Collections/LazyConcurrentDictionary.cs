/*
 * Wraps a ConcurrentDictionary whose entries are Lazy<TValue>, so a factory passed to GetOrAdd
 * runs at most once per stored key even when threads race. Reads and removals unwrap the Lazy,
 * while Values exposes the wrappers themselves.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using Common.Infrastructure.Common.Collections.Interfaces;

namespace Common.Infrastructure.Common.Collections
{
    public sealed class LazyConcurrentDictionary<TKey, TValue> : ILazyConcurrentDictionary<TKey, TValue>
    {
        private readonly ConcurrentDictionary<TKey, Lazy<TValue>> _dictionary;

        public LazyConcurrentDictionary()
        {
            _dictionary = new ConcurrentDictionary<TKey, Lazy<TValue>>();
        }

        public ICollection<Lazy<TValue>> Values => _dictionary.Values;

        public bool ContainsKey(TKey key)
        {
            return _dictionary.ContainsKey(key);
        }

        public TValue GetOrAdd(TKey key, Func<TKey, TValue> valueFactory)
        {
            // ConcurrentDictionary may run this lambda more than once under contention, but the
            // lambda only builds a Lazy. Only the stored Lazy is ever evaluated, so valueFactory
            // runs once, for the first caller that reads Value.
            return _dictionary.GetOrAdd(key, k => CreateLazyValue(valueFactory, k)).Value;
        }

        public bool TryAdd(TKey key, TValue value)
        {
            // The value already exists; wrapping it only matches the storage type. Returns false
            // if the key is already present.
            return _dictionary.TryAdd(key, CreateLazyValue(value));
        }

        public void Add(TKey key, TValue value)
        {
            if (!TryAdd(key, value))
            {
                throw new ArgumentException("Cannot add value to the dictionary");
            }
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            var res = _dictionary.TryGetValue(key, out var lazyValue);
            value = !res ? default(TValue) : lazyValue.Value;
            return res;
        }

        public bool TryRemove(TKey key, out TValue value)
        {
            var res = _dictionary.TryRemove(key, out var lazyValue);
            // Reading Value on a removed entry runs its factory now if no caller had evaluated it
            // yet.
            value = !res ? default(TValue) : lazyValue.Value;
            return res;
        }

        public void Clear()
        {
            _dictionary.Clear();
        }

        private Lazy<TValue> CreateLazyValue<T>(Func<T, TValue> valueFactory, T k)
        {
            return new Lazy<TValue>(() => valueFactory(k), LazyThreadSafetyMode.ExecutionAndPublication);
        }

        private Lazy<TValue> CreateLazyValue(TValue value)
        {
            return new Lazy<TValue>(() => value, LazyThreadSafetyMode.ExecutionAndPublication);
        }
    }
}
