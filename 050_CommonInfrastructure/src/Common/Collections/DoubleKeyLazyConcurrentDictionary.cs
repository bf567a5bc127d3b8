/*
 * Keeps one set of values reachable by either of two keys, each value carrying both keys through
 * IDoubleKey, by holding two LazyConcurrentDictionary indexes that share the same value objects.
 * Each add or remove goes to the index of the key given and is then copied into the other index,
 * using the key read from the value. CheckNotNull decides whether a null key skips that index or
 * throws. Lookups by one key touch only that key's index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Infrastructure.Common.Collections.Interfaces;

namespace Common.Infrastructure.Common.Collections
{
    public class DoubleKeyLazyConcurrentDictionary<TKey1, TKey2, TValue> : IDoubleKeyLazyConcurrentDictionary<TKey1, TKey2, TValue>
        where TValue : IDoubleKey<TKey1, TKey2>
    {
        /// <summary>
        /// When true, CheckNotNull throws NullReferenceException on a null key instead of returning
        /// false to skip the step.
        /// </summary>
        private readonly bool _throwNullRefOnNullKeys;
        private readonly LazyConcurrentDictionary<TKey1, TValue> _dictionary1;
        private readonly LazyConcurrentDictionary<TKey2, TValue> _dictionary2;

        public DoubleKeyLazyConcurrentDictionary(bool throwNullRefOnNullKeys)
        {
            _throwNullRefOnNullKeys = throwNullRefOnNullKeys;
            _dictionary1 = new LazyConcurrentDictionary<TKey1, TValue>();
            _dictionary2 = new LazyConcurrentDictionary<TKey2, TValue>();
        }

        public TValue GetOrAdd(IDoubleKey<TKey1, TKey2> doubleKey, Func<TKey1, TValue> valueFactory)
        {
            // The factory runs only when Item1 is missing. The second index then gets that same
            // instance, and an entry already held under Item2 is kept.
            var value = _dictionary1.GetOrAdd(doubleKey.Key.Item1, valueFactory);
            if (CheckNotNull(doubleKey.Key.Item2))
                _dictionary2.GetOrAdd(doubleKey.Key.Item2, _ => value);
            return value;
        }

        /// <summary>
        /// Only the first-key index is enumerated, so a value stored solely under its second key
        /// does not appear here. One example is a value added through TryAddBySecondKey with a null
        /// Item1.
        /// </summary>
        public IEnumerable<TValue> Values => _dictionary1.Values.Select(x => x.Value);

        public TValue GetOrAddByFirstKey(TKey1 key, Func<TKey1, TValue> valueFactory)
        {
            var value = _dictionary1.GetOrAdd(key, valueFactory);
            // A factory may return null, so the value is checked before its own second key is
            // read.
            if (value != null && CheckNotNull(value.Key.Item2))
                _dictionary2.GetOrAdd(value.Key.Item2, _ => value);
            return value;
        }

        public TValue GetOrAddBySecondKey(TKey2 key, Func<TKey2, TValue> valueFactory)
        {
            var value = _dictionary2.GetOrAdd(key, valueFactory);
            if (value != null && CheckNotNull(value.Key.Item1))
                _dictionary1.GetOrAdd(value.Key.Item1, _ => value);
            return value;
        }

        public bool TryAdd(TValue doubleKey)
        {
            var res1 = false;
            var res2 = false;

            if (CheckNotNull(doubleKey.Key.Item1))
                res1 = _dictionary1.TryAdd(doubleKey.Key.Item1, doubleKey);

            if (CheckNotNull(doubleKey.Key.Item2))
                res2 = _dictionary2.TryAdd(doubleKey.Key.Item2, doubleKey);

            // True if either index accepted the value, so a value whose first key already exists
            // can still be added under a new second key.
            return res1 || res2;
        }

        public bool TryAddByFirstKey(TKey1 key, TValue value)
        {
            // The result reflects only the first-key index; the outcome of the copy into the
            // second index is dropped.
            var res = _dictionary1.TryAdd(key, value);
            if (CheckNotNull(value.Key.Item2))
                _dictionary2.TryAdd(value.Key.Item2, value);
            return res;
        }

        public bool TryAddBySecondKey(TKey2 key, TValue value)
        {
            var res = _dictionary2.TryAdd(key, value);
            if (CheckNotNull(value.Key.Item1))
                _dictionary1.TryAdd(value.Key.Item1, value);
            return res;
        }

        public bool TryGetValue(IDoubleKey<TKey1, TKey2> doubleKey, out TValue value)
        {
            return _dictionary1.TryGetValue(doubleKey.Key.Item1, out value)
                   || _dictionary2.TryGetValue(doubleKey.Key.Item2, out value);
        }

        public bool TryGetValueByFirstKey(TKey1 key, out TValue value)
        {
            return _dictionary1.TryGetValue(key, out value);
        }

        public bool TryGetValueBySecondKey(TKey2 key, out TValue value)
        {
            return _dictionary2.TryGetValue(key, out value);
        }

        public bool TryRemove(TValue doubleKeyValue, out TValue value)
        {
            var res1 = false;
            var res2 = false;

            var val1 = default(TValue);
            var val2 = default(TValue);

            if (CheckNotNull(doubleKeyValue.Key.Item1))
                res1 = _dictionary1.TryRemove(doubleKeyValue.Key.Item1, out val1);

            if (CheckNotNull(doubleKeyValue.Key.Item2))
                res2 = _dictionary2.TryRemove(doubleKeyValue.Key.Item2, out val2);

            // Prefers the value removed by first key. With res1 false and res2 true the result is
            // val2, and with both false it is default.
            value = !res1 ? !res2 ? default(TValue) : val2 : val1;
            return res1 || res2;
        }

        public bool TryRemoveByFirstKey(TKey1 key, out TValue value)
        {
            var res = _dictionary1.TryRemove(key, out value);
            // The removal from the other index uses the second key stored on the removed value.
            if (res && CheckNotNull(value.Key.Item2))
                _dictionary2.TryRemove(value.Key.Item2, out _);
            return res;
        }

        public bool TryRemoveBySecondKey(TKey2 key, out TValue value)
        {
            var res = _dictionary2.TryRemove(key, out value);
            if (res && CheckNotNull(value.Key.Item1))
                _dictionary1.TryRemove(value.Key.Item1, out _);
            return res;
        }

        public void Clear()
        {
            _dictionary1.Clear();
            _dictionary2.Clear();
        }

        private bool CheckNotNull<T>(T key)
        {
            // Returns true for a usable key; for null it returns false, or throws when the
            // constructor flag was set.
            var res = key == null;
            if (_throwNullRefOnNullKeys && res)
                throw new NullReferenceException($"DoubleKeyLazyConcurrentDictionary {typeof(T)} is null");
            return !res;
        }
    }
}
