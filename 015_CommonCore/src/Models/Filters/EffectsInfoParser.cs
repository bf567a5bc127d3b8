/*
 * Turns the parsed catalogue plist into AdjustmentLayerInfo objects, category by category. Each
 * filter node goes through ParseFilter. It hands the node to FilterParserModel for its effects,
 * stores that model's expanded data in the static FilterExpandedCollection under the filter's
 * type, groups the effects and recurses into the node's sublayers. One helper reads every array,
 * so an absent array yields no entries rather than an error. Parsing fills that shared static
 * state as a side effect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Core.DataModels;
using Common.Core.Interfaces.Filters;
using Common.Core.Enums;
using Common.Core.PlistParser;
using Common.Core.Storages;
using Common.Infrastructure.Common;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using Common.Localizer.Helpers;
using PListNet.Nodes;

namespace Common.Core.Models.Filters
{
    /// <summary>
    /// Reads the filter catalogue: "Categories", each with its "Name", "Hidden" and "Filters"; a
    /// filter has its "Identifier" (the description of its FilterType), "Name", "NameRaw",
    /// "InfoImage", "InfoDescription", its effects (read by FilterParserModel), their groups and
    /// its child filters under "Sublayers".
    /// </summary>
    public class EffectsInfoParser : IEffectsInfoParser
    {
        public IReadOnlyCollection<AdjustmentLayerInfo> GetCategoriesInfo(DictionaryNode rootNode, out List<CategoryInfo> categoryInfoList)
        {
            // Assigned before the loop, so the caller gets an empty list, not null, when there are
            // no categories.
            categoryInfoList = new List<CategoryInfo>();
            var allLayers = new List<AdjustmentLayerInfo>();
            foreach (DictionaryNode categoryNode in GetDictionaries(rootNode, "Categories"))
            {
                // Only each category's top-level filters reach the flat result; sublayers stay
                // reachable only through their parent's info.
                List<AdjustmentLayerInfo> layers = ParseFilters(categoryNode, "Filters");
                categoryInfoList.Add(new CategoryInfo(categoryNode.GetValue<string>("Name").Translate(), categoryNode.GetValue<bool>("Hidden"), layers));
                allLayers.AddRange(layers);
            }

            return allLayers;
        }

        private static List<AdjustmentLayerInfo> ParseFilters(DictionaryNode parentNode, string key)
        {
            // The order index counts only the dictionary entries of this one array, from 0, so the
            // filters under Sublayers are numbered apart from their parent's list.
            return GetDictionaries(parentNode, key).Select((filterNode, order) => ParseFilter(filterNode, order)).ToList();
        }

        private static AdjustmentLayerInfo ParseFilter(DictionaryNode filterNode, int order)
        {
            string identifier = filterNode.GetValue<string>("Identifier");
            // The fallbacks chain: no Name uses the identifier, and no NameRaw uses the resolved
            // name, so a node with only an Identifier gets it for both.
            string name = filterNode.GetValue<string>("Name") ?? identifier;
            string nameRaw = filterNode.GetValue<string>("NameRaw") ?? name;
            FilterType filterType = GetFilterType(identifier);
            var parser = new FilterParserModel(filterNode, filterType);
            // The choices of its combo boxes and its presets, where the filter models read them.
            FilterExpandedCollection.AddFilterExpandedData(filterType, parser.ExpandedFilterData, EffectInfoTypeEnum.Normal);
            FilterExpandedCollection.AddFilterExpandedData(filterType, parser.ExpandedFilterDataRaw, EffectInfoTypeEnum.Raw);
            FilterExpandedCollection.AddFilterExpandedData(filterType, parser.ExpandedFilterDataImg, EffectInfoTypeEnum.Img);
            List<AdjustmentLayerInfo> children = ParseFilters(filterNode, "Sublayers");

            // Both the translated and the untranslated names are kept; an empty sublayer list is
            // stored as null.
            return new AdjustmentLayerInfo(filterNode.GetValue<string>("InfoImage"), filterNode.GetValue<string>("InfoDescription"), identifier,
                name.Translate(), nameRaw.Translate(), name, nameRaw, filterType, null, null,
                parser.EffectDTOList, parser.EffectImgDTOList, parser.EffectRawDTOList, ParseGroups(filterNode, parser.EffectDTOList),
                children.Count > 0 ? children : null, order);
        }

        /// <summary>
        /// The filter's "EffectsGroups", each with its "Name", "Type" (an EffectsGroupType name),
        /// "Color", "Advanced" and the parameter names of its "Effects".
        /// </summary>
        private static List<EffectsGroup> ParseGroups(DictionaryNode filterNode, List<IEffectDTO> effects)
        {
            return GetDictionaries(filterNode, "EffectsGroups").Select(groupNode =>
            {
                // A missing or unknown Type leaves groupType at the enum's default value.
                Enum.TryParse(groupNode.GetValue<string>("Type"), out EffectsGroupType groupType);
                var group = new EffectsGroup(groupNode.GetValue<string>("Name"), groupType, groupNode.GetValue<string>("Color"), groupNode.GetValue<bool>("Advanced"));
                var names = groupNode.GetValue<ArrayNode>("Effects").GetListStringNode();
                // Group effects follow the filter's effect order, not the order of the names; an
                // effect named in two groups joins both.
                effects.Where(effect => names.Contains(effect.ParamName)).ToList().ForEach(group.AddEffect);
                return group;
            }).ToList();
        }

        /// <summary>
        /// An identifier no FilterType describes gives FilterType.None.
        /// </summary>
        private static FilterType GetFilterType(string identifier)
        {
            // The first FilterType in declaration order whose description matches wins.
            return Enum.GetValues(typeof(FilterType)).Cast<FilterType>()
                .FirstOrDefault(type => type.GetDescription() == identifier);
        }

        private static IEnumerable<DictionaryNode> GetDictionaries(DictionaryNode node, string key)
        {
            // An absent array gives an empty sequence, and non-dictionary elements are skipped.
            return node.GetValue<ArrayNode>(key)?.OfType<DictionaryNode>() ?? Enumerable.Empty<DictionaryNode>();
        }
    }
}
