namespace Common.Infrastructure.Common.Collections
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;

    /// <summary>
    /// Class RangeObservableCollection.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <seealso cref="System.Collections.ObjectModel.ObservableCollection{T}" />
    public class RangeObservableCollection<T> : ObservableCollection<T>
    {
        /// <summary>
        /// While this is true, every CollectionChanged event is dropped.
        /// </summary>
        private bool _suppressNotification;
        /// <summary>
        /// Raises the <see cref="E:CollectionChanged" /> event.
        /// </summary>
        /// <param name="e">The <see cref="NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (!this._suppressNotification)
            {
                base.OnCollectionChanged(e);
            }
        }

        /// <summary>
        /// Replaces the specified list.
        /// </summary>
        /// <param name="list">The list.</param>
        /// <exception cref="System.ArgumentNullException">list</exception>
        public void Replace(IEnumerable<T> list)
        {
            // The null check comes before Clear, so a null argument leaves the current contents
            // untouched.
            if (list == null)
            {
                throw new ArgumentNullException("list");
            }

            // This silences the Clear and per-item Add events. Listeners get a single Reset
            // instead of N+1 events.
            this._suppressNotification = true;

            try
            {
                this.Clear();
                foreach (var i in list)
                {
                    this.Add(i);
                }
            }
            finally
            {
                this._suppressNotification = false;

                // Reset tells bound views to reload everything, because the per-item changes were
                // never raised.
                this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }
    }
}
