/*
 * Turns a description string back into its FilterType. It looks the text up in a table that the
 * static constructor builds once from the GetDescription text of every enum value.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;

namespace Common.Core.Storages
{
    public static class FilterTypeExtensions
    {
        #region [Fields]

        private static readonly Dictionary<string, FilterType> FilterNames;

        #endregion

        #region [Constructors]

        static FilterTypeExtensions()
        {
            // ToDictionary throws on duplicate keys, so two FilterType values with the same
            // description would make type initialization fail.
            FilterNames = System.Enum.GetValues(typeof(FilterType)).Cast<FilterType>().ToDictionary(x => x.GetDescription(), y => y);
        }

        #endregion

        #region [Methods]

        public static FilterType ToFilterType(this string value)
        {
            // Matching is exact and case-sensitive; unknown text gives FilterType.None, and a null
            // value throws from the dictionary.
            return FilterNames.TryGetValue(value, out FilterType filterType) ? filterType : FilterType.None;
        }

        #endregion
    }
}
