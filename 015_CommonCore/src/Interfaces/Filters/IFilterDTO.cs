using System;
using System.Collections.Generic;
using Common.Core.DataModels;
using Common.Infrastructure.Common.Collections.Interfaces;
using Common.Infrastructure.Enums;
using MiplWrapper;

namespace Common.Core.Interfaces.Filters
{
    /// <summary>
    /// One filter of a layer as the editor sees it.
    /// </summary>
    public interface IFilterDTO
    {
        uint ID { get; }

        uint ParentLayerID { get; }

        FilterType FilterType { get; }

        string Name { get; }

        string NameOriginal { get; }

        int OrderNumber { get; }

        List<EffectsGroup> EffectsGroups { get; }

        List<IEffectDTO> Effects { get; }

        IExtendedReadOnlyCollection<IFilterDTO> SubFilters { get; }

        double Opacity { get; }

        MiplBlendMode BlendMode { get; }

        bool IsBlendModeChanged { get; }

        LayerEnabledEnum LayerEnabled { get; }

        bool IsHidden { get; }

        bool IsFilterUnchangeable { get; }

        List<byte> Mask { get; }

        Guid State { get; }

        Guid MaskState { get; }

        object Clone();
    }
}
