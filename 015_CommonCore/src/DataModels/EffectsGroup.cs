/*
 * Names a group of effects with a color, a type and an advanced flag, and collects its effects in
 * a list that starts empty.
 */
using System.Collections.Generic;
using Common.Core.Enums;
using Common.Core.Interfaces.Filters;

namespace Common.Core.DataModels
{
    public class EffectsGroup
    {
        public string GroupName { get; }
        public string Color { get; }

        public EffectsGroupType GroupType { get; }

        public IList<IEffectDTO> Effects { get; }

        public bool IsAdvanced { get; }

        public EffectsGroup(string groupName, EffectsGroupType groupType, string color, bool isAdvanced = false)
        {
            GroupName = groupName;
            GroupType = groupType;
            Color = color;
            IsAdvanced = isAdvanced;
            Effects = new List<IEffectDTO>();
        }

        /// <summary>
        /// Skips effects the list already contains by its equality check. Code that adds straight
        /// to Effects gets no such check.
        /// </summary>
        public void AddEffect(IEffectDTO effectName)
        {
            if(!Effects.Contains(effectName))
                Effects.Add(effectName);
        }
    }
}
