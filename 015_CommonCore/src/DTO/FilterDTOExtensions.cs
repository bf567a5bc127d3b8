using System.Collections.Generic;
using System.Linq;
using Common.Core.Enums;
using Common.Core.Interfaces.Filters;

namespace Common.Core.DTO
{
    public static class FilterDTOExtensions
    {
        /// <summary>
        /// The effects that the filter's groups of the given kind hold.
        /// </summary>
        public static List<IEffectDTO> GetGroupedEffects(this IFilterDTO filter, EffectsGroupType groupType)
        {
            return filter.EffectsGroups?
                       .Where(x => x.GroupType == groupType)
                       .SelectMany(x => x.Effects)
                       .ToList()
                   ?? new List<IEffectDTO>();
        }
    }
}
