using System.Collections.Generic;
using Common.Core.DataModels;
using PListNet.Nodes;

namespace Common.Core.Interfaces.Filters
{
    /// <summary>
    /// Reads the filters and their categories from the filter catalogue.
    /// </summary>
    public interface IEffectsInfoParser
    {
        IReadOnlyCollection<AdjustmentLayerInfo> GetCategoriesInfo(DictionaryNode rootNode, out List<CategoryInfo> categoryInfoList);
    }
}
