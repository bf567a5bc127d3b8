namespace Common.Infrastructure.Common.Collections.Interfaces
{
    using System.Collections.Generic;

    /// <summary>
    /// Interface IExtendedReadOnlyCollection
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <seealso cref="System.Collections.Generic.IReadOnlyCollection{T}" />
    public interface IExtendedReadOnlyCollection<T>: IReadOnlyCollection<T>
    {
        /// <summary>
        /// Gets the <see cref="T"/> at the specified index.
        /// </summary>
        /// <value>The <see cref="T"/>.</value>
        /// <param name="index">The index.</param>
        /// <returns>T.</returns>
        T this[int index] { get; }

        /// <summary>
        /// Indices the of.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>int.</returns>
        int IndexOf(T item);
    }
}
