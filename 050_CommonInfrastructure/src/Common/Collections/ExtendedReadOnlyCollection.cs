/*
 * Wraps a private List<T> as a read-only sequence with index access and IndexOf, and has no
 * members that change it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Common.Infrastructure.Common.Collections.Interfaces;

namespace Common.Infrastructure.Common.Collections
{
    public class ExtendedReadOnlyCollection<T> : IExtendedReadOnlyCollection<T>
    {
        #region Private fields

        private readonly List<T> _source;

        #endregion

        public ExtendedReadOnlyCollection()
        {
            _source = new List<T>();
        }

        public ExtendedReadOnlyCollection(IEnumerable<T> source)
        {
            // ToList copies the source, so later changes to the passed sequence are not seen here.
            _source = source.ToList();
        }

        #region IReadOnlyCollection<T>

        public IEnumerator<T> GetEnumerator()
        {
            return _source.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public int Count => _source.Count;

        #endregion

        public T this[int index] => _source[index];

        /// <summary>
        /// Returns -1 when the item is absent, using the default equality of T.
        /// </summary>
        public int IndexOf(T item)
        {
            return _source.IndexOf(item);
        }
    }

}
