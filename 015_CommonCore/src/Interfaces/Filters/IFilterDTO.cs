/*
 * Describes a filter of a layer: the ID of the layer that owns it, its type and catalogue name,
 * its order number, its effects both flat and grouped, and its sub-filters, with Clone for copies.
 */
using System.Collections.Generic;
using Common.Core.DataModels;
using Common.Infrastructure.Common.Collections.Interfaces;
using Common.Infrastructure.Enums;

namespace Common.Core.Interfaces.Filters
{
    /// <summary>
    /// One filter of a layer as the editor sees it.
    /// </summary>
    public interface IFilterDTO : ILayout
    {
        uint ParentLayerID { get; }

        FilterType FilterType { get; }

        string NameOriginal { get; }

        int OrderNumber { get; }

        List<EffectsGroup> EffectsGroups { get; }

        List<IEffectDTO> Effects { get; }

        IExtendedReadOnlyCollection<IFilterDTO> SubFilters { get; set; }

        bool IsFilterUnchangeable { get; }

        object Clone();
    }
}
