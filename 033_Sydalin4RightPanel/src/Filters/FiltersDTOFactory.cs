/*
 * Builds filter DTOs for a layer. The identifiers provider turns a group type into a list of
 * filter types, the adjustment-layer info for each type is looked up in IFiltersInfo, and a DTO
 * tree with effects and sub-filters is built from that info. Derived factories can change how the
 * filter types are chosen and still reuse CreateFiltersGroupDTO.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Core.DataModels;
using Common.Core.DTO;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Common.Collections;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.MVVM.Extensions;
using Unity;

namespace Sydalin4.RightPanel.Filters
{
    public class FiltersDTOFactory : IFiltersDTOFactory
    {
        protected readonly IFiltersIdentifiersProvider IdentifiersProvider;
        private readonly IFiltersInfo _filtersInfo;

        [InjectionConstructor]
        public FiltersDTOFactory(IFiltersIdentifiersProvider identifiersProvider, IFiltersInfo filtersInfo)
        {
            IdentifiersProvider = identifiersProvider;
            _filtersInfo = filtersInfo;
        }

        /// <summary>
        /// Produces one DTO per identifier, in the order the provider gives them, and passes the
        /// same layer to each.
        /// </summary>
        public virtual System.Collections.Generic.List<IFilterDTO> CreateFilters(FilterGroupType type, ILayer layer) => 
            GetFilterIdentifiers(type)
                .Select(filterType => CreateFiltersGroupDTO(filterType, layer))
                .ToList();

        protected virtual System.Collections.Generic.List<FilterType> GetFilterIdentifiers(FilterGroupType type) => IdentifiersProvider.GetFilterIdentifiers(type);

        public IFilterDTO CreateFilter(ILayer layer, FilterType filterType) => CreateFiltersGroupDTO(filterType, layer);

        /// <summary>
        /// The info lookup runs before the layer check, so an unknown filter type throws even when
        /// layer is null.
        /// </summary>
        protected IFilterDTO CreateFiltersGroupDTO(FilterType filterIdentifier, ILayer layer)
        {
            AdjustmentLayerInfo layerInfo = _filtersInfo.GetAdjustmentLayerInfo(filterIdentifier);
            if (layerInfo == null) throw new Exception($"_filtersInfo does not contains layer with id ={filterIdentifier}");
            layer = layer.OrThrowIfNull(nameof(layer));
            LayerTypeEnum layerType = layer.LayerType;
            bool isRaw = layer.IsRaw;
            uint id = layer.ID;
            return CreateFilterDTO(layerInfo, layerType, isRaw, id);
        }

        private static IFilterDTO CreateFilterDTO(AdjustmentLayerInfo layerInfo, LayerTypeEnum layerType, bool isRaw, uint layerId)
        {
            var toReturn = new FilterDTO(layerInfo.FilterType, layerInfo.Name, layerInfo.NameOriginal, layerInfo.Order,
                layerInfo.EffectsGroups, 0, 0, false, layerId);
            toReturn.Effects = CreateFilterEffectsList(layerInfo.GetEffects(layerType, isRaw));
            // Children are built recursively and get the parent DTO's ID as their last argument
            // instead of layerId; a null Child leaves SubFilters null.
            toReturn.SubFilters = layerInfo.Child?
                .Select(x => CreateFilterDTO(x, layerType, isRaw, toReturn.ID))
                .ToExtendedReadOnly();

            return toReturn;
        }

        private static List<IEffectDTO> CreateFilterEffectsList(List<IEffectDTO> infoEffectDto)
        {
            var filterEffects = new System.Collections.Generic.List<IEffectDTO>();

            // GroupBy keeps first-appearance order, so effects that share a name end up next to
            // each other: names A, B, A come out as A, A, B.
            var res = infoEffectDto.GroupBy(p => p.EffectName, x => x);

            foreach (var r in res)
            {
                var list = new List<EffectDTO>();
                foreach (var effectDto in r)
                {
                    // Each effect is cloned before it is wrapped; the cast throws
                    // InvalidCastException if Clone returns something other than an EffectDTO.
                    var normalizedEffect = new NormalizedEffectDTO((EffectDTO)effectDto.Clone());
                    
                    list.Add(normalizedEffect);
                }

                filterEffects.AddRange(list);
            }

            return filterEffects;
        }
    }
}
