/*
 * Exposes the filter catalogue as read-only collections of layer infos and categories, with
 * lookups that find one filter's info by name, by type or by identifier string.
 */
using Common.Core.DataModels;
using Common.Infrastructure.Enums;
using System.Collections.Generic;

namespace Common.Core.Interfaces.Filters
{
    /// <summary>
    /// The filter catalogue: every filter, its effects and groups.
    /// </summary>
    public interface IFiltersInfo
    {
        IReadOnlyCollection<AdjustmentLayerInfo> AllLayerInfos { get; }

        IReadOnlyCollection<CategoryInfo> CategoryInfo { get; }

        void Load();

        AdjustmentLayerInfo GetAdjustmentLayerInfoByFilterName(string filterName);

        AdjustmentLayerInfo GetAdjustmentLayerInfo(FilterType filterType);

        AdjustmentLayerInfo GetAdjustmentLayerInfo(string filterIdentifier);
    }
}
