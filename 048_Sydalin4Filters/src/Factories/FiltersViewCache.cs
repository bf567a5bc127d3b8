/*
 * Keeps one cached filter view per key and hands it out once per cycle. The first GetOrAdd for a
 * key after Reset returns the cached view, creating and storing it if it is missing. Later calls
 * for that key get fresh views that are never stored.
 */
using System.Collections.Generic;
using Sydalin.Filters.Interfaces;

namespace Sydalin4.Filters.Factories
{
    internal class FiltersViewCache
    {
        private readonly Dictionary<string, IFilterView> _viewsCache = new Dictionary<string, IFilterView>();
        private readonly HashSet<string> _usedItems = new HashSet<string>();

        public IFilterView GetOrAdd(string key, System.Func<IFilterView> factoryMethod)
        {
            IFilterView view;
            
            if (!_usedItems.Contains(key))
            {
                if (!_viewsCache.TryGetValue(key, out view))
                {
                    view = factoryMethod.Invoke();
                    _viewsCache[key] = view;
                }

                _usedItems.Add(key);
            }
            else
            {
                // Get still returns the first, cached view for this key.
                view = factoryMethod.Invoke();
            }

            return view;
        }

        public IFilterView Get(string key)
        {
            _viewsCache.TryGetValue(key, out var view);
            
            return view;
        }

        public void Reset()
        {
            _usedItems.Clear();
        }
        
    }
}
