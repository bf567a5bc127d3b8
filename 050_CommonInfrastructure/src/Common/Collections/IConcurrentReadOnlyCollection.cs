namespace Common.Infrastructure.Common.Collections
{
    using System.Collections.Generic;

    /// <summary>
    /// Interface IConcurrentReadOnlyCollection
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <seealso cref="System.Collections.Generic.IReadOnlyCollection{T}" />
    public interface IConcurrentReadOnlyCollection<T> : IReadOnlyCollection<T>
    {
        /// <summary>
        /// Gets the safe copy.
        /// </summary>
        /// <returns>IEnumerable&lt;T&gt;.</returns>
        IEnumerable<T> GetSafeCopy();
    }
}
