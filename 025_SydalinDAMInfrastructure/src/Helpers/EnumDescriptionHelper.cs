/*
 * Builds a bindable collection that pairs each value of an enum with its translated description.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Common.Infrastructure.Common;
using Common.Infrastructure.Common.Extensions;
using Common.Localizer.Helpers;

namespace Sydalin.DAM.Infrastructure.Helpers
{
    public static class EnumDescriptionHelper<TEnum>
        where TEnum : struct, System.Enum
    {
        public static ObservableCollection<KeyValuePair<TEnum, string>> ToObservable()
        {
            var items = new List<KeyValuePair<TEnum, string>>();
            // Items follow the order from EnumHelper.GetValues, and each call builds a new
            // collection.
            foreach (var value in EnumHelper<TEnum>.GetValues())
            {
                var item = KeyValuePair.Create(value, value.GetDescription().Translate());
                items.Add(item);
            }

            return new ObservableCollection<KeyValuePair<TEnum, string>>(items);
        }
    }
}
