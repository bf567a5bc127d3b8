using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using PListNet.Nodes;
using PListNet;
using System.Collections.Generic;
using System.IO;
using System.Linq;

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
