namespace Common.Infrastructure.Common.Collections.Interfaces
{
using System;

/// <summary>
/// This is the contract for a concurrent dictionary. GetOrAdd calls valueFactory with the key only
/// when the key is absent. The Try methods report success through their bool result.
/// </summary>
public interface ILazyConcurrentDictionary<T, TValue>
{
    /// <summary>
    /// Contains the key.
    /// </summary>
    /// <param name="key">The key.</param>
    /// <returns><c>true</c> if contains key [the specified key]; otherwise, <c>false</c>.</returns>
    bool ContainsKey(T key);

    /// <summary>
    /// Gets the or add.
    /// </summary>
    /// <param name="key">The key.</param>
    /// <param name="valueFactory">The value factory.</param>
    /// <returns>TValue.</returns>
    TValue GetOrAdd(T key, Func<T, TValue> valueFactory);

    /// <summary>
    /// Attempts to add the specified key.
    /// </summary>
    /// <param name="key">The key.</param>
    /// <param name="value">The value.</param>
    /// <returns><c>true</c> if contains key [the specified key]; otherwise, <c>false</c>.</returns>
    bool TryAdd(T key, TValue value);

    /// <summary>
    /// Attempts to get the value.
    /// </summary>
    /// <param name="key">The key.</param>
    /// <param name="value">The value.</param>
    /// <returns><c>true</c> if contains key [the specified key]; otherwise, <c>false</c>.</returns>
    bool TryGetValue(T key, out TValue value);

    /// <summary>
    /// Attempts to remove the specified key.
    /// </summary>
    /// <param name="key">The key.</param>
    /// <param name="value">The value.</param>
    /// <returns><c>true</c> if contains key [the specified key]; otherwise, <c>false</c>.</returns>
    bool TryRemove(T key, out TValue value);

    /// <summary>
    /// Clears this instance.
    /// </summary>
    void Clear();
}
}
