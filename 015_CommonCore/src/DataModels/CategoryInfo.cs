/*
 * Immutable category entry with a name, a hidden flag and its adjustment layer infos; the
 * constructor keeps the given list itself, so later changes to that list show through.
 */
using System.Collections.Generic;

namespace Common.Core.DataModels
{
    public class CategoryInfo
    {
        public string Name { get; }
        public bool IsHidden { get; }
        public List<AdjustmentLayerInfo> AdjustmentLayersInfo { get; }

        public CategoryInfo(string name, bool isHidden, List<AdjustmentLayerInfo> _adjustmentLayersInfo)
        {
            this.Name = name;
            this.IsHidden = isHidden;
            this.AdjustmentLayersInfo = _adjustmentLayersInfo;
        }
    }
}
