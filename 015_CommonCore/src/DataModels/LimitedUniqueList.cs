/*
 * List that keeps each element once and, when given a capacity, drops the last element to make
 * room. These methods hide the List<T> members with new, so calls made through a List<T> or
 * interface reference skip these rules.
 */
using System.Collections.Generic;
using System.Linq;

namespace Common.Core.DataModels
{
    public class LimitedUniqueList<T> : List<T>
    {
        private int? maxCapacity { get; set; }

        public LimitedUniqueList()
        {
            this.maxCapacity = null;
        }

        public LimitedUniqueList(int capacity)
        {
            this.maxCapacity = capacity;
        }

        public new void Add(T newElement)
        {
            // An existing equal element is moved rather than duplicated, and because its removal
            // frees a slot no eviction follows; with capacity 3, adding d to [a, b, c] gives [a,
            // b, d].
            if (Contains(newElement))
            {
                this.Remove(newElement);
            }

            if (this.Count == maxCapacity)
            {
                this.RemoveAt(Count - 1);
            }

            base.Add(newElement);
        }

        public new void AddRange(IEnumerable<T> elementList)
        {
            foreach (T element in elementList)
            {
                this.Add(element);
            }
        }

        public new void Insert(int index, T newElement)
        {
            int originalCount = this.Count;
            if (Contains(newElement))
            {
                this.Remove(newElement);
            }

            if (this.Count == maxCapacity)
            {
                this.RemoveAt(Count - 1);
            }

            // An insert at the old end is clamped to the new Count, since removals may have shrunk
            // the list; Insert(3, d) on a full [a, b, c] gives [a, b, d].
            if (index == originalCount)
            {
                index = this.Count;
            }

            base.Insert(index, newElement);
        }

        public new void InsertRange(int index, IEnumerable<T> elementList)
        {
            // Inserting in reverse at one index keeps the input order, so InsertRange(0, [x, y])
            // puts x before y.
            IEnumerable<T> reversedCollection = elementList.Reverse();
            foreach (T element in reversedCollection)
            {
                this.Insert(index, element);
            }
        }
    }
}
