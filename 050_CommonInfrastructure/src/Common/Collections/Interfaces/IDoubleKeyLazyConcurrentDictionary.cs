namespace Common.Infrastructure.Common.Collections.Interfaces
{
    using System;

    /// <summary>
    /// Interface IDoubleKeyLazyConcurrentDictionary
    /// </summary>
    /// <typeparam name="TKey1"></typeparam>
    /// <typeparam name="TKey2"></typeparam>
    /// <typeparam name="TValue"></typeparam>
    public interface IDoubleKeyLazyConcurrentDictionary<TKey1, TKey2, TValue> 
        where TValue : IDoubleKey<TKey1, TKey2>
    {
        /// <summary>
        /// Gets the or add.
        /// </summary>
        /// <param name="doubleKey">The double key.</param>
        /// <param name="valueFactory">The value factory.</param>
        /// <returns>TValue.</returns>
        TValue GetOrAdd(IDoubleKey<TKey1, TKey2> doubleKey, Func<TKey1, TValue> valueFactory);

        /// <summary>
        /// Gets the or add by first key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="valueFactory">The value factory.</param>
        /// <returns>TValue.</returns>
        TValue GetOrAddByFirstKey(TKey1 key, Func<TKey1, TValue> valueFactory);

        /// <summary>
        /// Gets the or add by second key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="valueFactory">The value factory.</param>
        /// <returns>TValue.</returns>
        TValue GetOrAddBySecondKey(TKey2 key, Func<TKey2, TValue> valueFactory);

        /// <summary>
        /// Attempts to add the specified double key value.
        /// </summary>
        /// <param name="doubleKeyValue">The double key value.</param>
        /// <returns><c>true</c> if [contains key] [the specified double key value]; otherwise, <c>false</c>.</returns>
        bool TryAdd(TValue doubleKeyValue);

        /// <summary>
        /// Attempts to add the by first key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        /// <returns><c>true</c> if added catalog by key [the specified first key]; otherwise, <c>false</c>.</returns>
        bool TryAddByFirstKey(TKey1 key, TValue value);

        /// <summary>
        /// Attempts to add the by second key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        /// <returns><c>true</c> if added catalog by key [the specified second key]; otherwise, <c>false</c>.</returns>
        bool TryAddBySecondKey(TKey2 key, TValue value);

        /// <summary>
        /// Attempts to get the value.
        /// </summary>
        /// <param name="doubleKey">The double key.</param>
        /// <param name="value">The value.</param>
        /// <returns><c>true</c> if [contains key] [double key], [the specified value]; otherwise, <c>false</c>.</returns>
        bool TryGetValue(IDoubleKey<TKey1, TKey2> doubleKey, out TValue value);

        /// <summary>
        /// Attempts to get the value by this.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        /// <returns><c>true</c> if [contains key] [the specified first key]; otherwise, <c>false</c>.</returns>
        bool TryGetValueByFirstKey(TKey1 key, out TValue value);

        /// <summary>
        /// Attempts to get the value by this.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        /// <returns><c>true</c> if [contains key] [the specified second key]; otherwise, <c>false</c>.</returns>
        bool TryGetValueBySecondKey(TKey2 key, out TValue value);

        /// <summary>
        /// Attempts to remove the double key.
        /// </summary>
        /// <param name="doubleKeyValue">The double key value.</param>
        /// <param name="value">The value.</param>
        /// <returns><c>true</c> if removed [the specified double key value]; otherwise, <c>false</c>.</returns>
        bool TryRemove(TValue doubleKeyValue, out TValue value);

        /// <summary>
        /// Attempts to remove the by first key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        /// <returns><c>true</c> if removed catalog by key [the specified first key]; otherwise, <c>false</c>.</returns>
        bool TryRemoveByFirstKey(TKey1 key, out TValue value);

        /// <summary>
        /// Attempts to remove the by second key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        /// <returns><c>true</c> if removed catalog by key [the specified second key]; otherwise, <c>false</c>.</returns>
        bool TryRemoveBySecondKey(TKey2 key, out TValue value);

        /// <summary>
        /// Clears all catalogs.
        /// </summary>
        void Clear();
    }
}
