namespace Common.Infrastructure.Common.Collections.Interfaces
{
    using System;

    /// <summary>
    /// Interface IDoubleKey
    /// </summary>
    /// <typeparam name="TKey1"></typeparam>
    /// <typeparam name="TKey2"></typeparam>
    public interface IDoubleKey<TKey1, TKey2>
    {
        /// <summary>
        /// Gets the key.
        /// </summary>
        /// <value>The key.</value>
        ValueTuple<TKey1, TKey2> Key { get; }
    }
}
