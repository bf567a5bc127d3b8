/*
 * Puts a paint-sun-rays button ahead of the items the base filter builds.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Common.MVVM;
using Sydalin.Filters.Models;
using System.Collections.Generic;
using Sydalin4.Filters.ViewModels.Buttons;

namespace Sydalin4.Filters.Models.Filters
{
    public class SunRaysFilterModel : FilterModel
    {
        public SunRaysFilterModel(FiltersGroupModel filtersGroup, IFilterDTO filter, IImageDocument document,
            IRenderManager renderManager, IEffectsFactory effectsFactory)
            : base(filtersGroup, filter, document, renderManager, effectsFactory)
        {
        }

        public override List<ObservableItem> GetFilterItems()
        {
            var items = base.GetFilterItems();
            // A new button on each call, bound to this filter.
            items.Insert(0, new PaintSunRaysViewModel(this));
            return items;
        }
    }
}
