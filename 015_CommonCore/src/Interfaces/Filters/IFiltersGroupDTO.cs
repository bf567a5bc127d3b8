/*
 * Holds an ordered list of filters together with the preset fields that go with it, such as name,
 * amount, identifiers, priority and favourite flag.
 */
using System.Collections.Generic;
using Common.Infrastructure.Common.Collections.Interfaces;
using Common.Infrastructure.Enums;

namespace Common.Core.Interfaces.Filters
{
    /// <summary>
    /// The filters of a layer, or of a preset, with the preset's own data.
    /// </summary>
    public interface IFiltersGroupDTO
    {
        string Name { get; set; }

        double Amount { get; set; }

        string GroupIdentifier { get; set; }

        byte Priority { get; set; }

        string Uuid { get; set; }

        bool IsFavorite { get; set; }

        /// <summary>
        /// Filters has no setter, so the list is changed through Add, Insert, Remove, RemoveAt or
        /// SetFilters.
        /// </summary>
        IExtendedReadOnlyCollection<IFilterDTO> Filters { get; }

        uint LayerID { get; set; }

        void Remove(IFilterDTO filterDto);

        void RemoveAt(int index);

        void Insert(int index, IFilterDTO newFilter);

        void Add(IFilterDTO filter);

        int IdGroup { get; set; }

        string PresetFilePath { get; set; }

        bool IsCompositePreset { get; set; }

        IFiltersGroupDTO Clone();

        void SetFilters(IList<IFilterDTO> filters);

        /// <summary>
        /// FindFilter is overloaded to look a filter up either by its engine ID or by its type.
        /// </summary>
        IFilterDTO FindFilter(uint filterID);

        IFilterDTO FindFilter(FilterType filterType);

        bool GetIsAnyFilterChanged();
    }
}
