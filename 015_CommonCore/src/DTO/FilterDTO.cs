/*
 * Holds one filter of a layer: its fixed identity, effects and sub-filters, blending settings and
 * mask. Edits call ChangeState or ChangeMaskState to issue new GUIDs, and history restores put
 * saved GUIDs back through the SetFromHistory methods. IsMaskCached is cleared whenever a new mask
 * GUID is issued, and set when a saved one is restored or SetMaskCachedFlag is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Imaging;
using Common.Core.DataModels;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Common.Collections.Interfaces;
using Common.Infrastructure.Enums;
using Common.MVVM.Extensions;
using MiplWrapper;

namespace Common.Core.DTO
{
    /// <summary>
    /// One filter (adjustment) of a layer with its effects, sub-filters and mask; its GUID stamps
    /// mark content and mask changes for history and caching.
    /// </summary>
    public class FilterDTO : IFilterDTO, IFilterMIPL, ICloneable
    {
        /// <summary>
        /// effectsGroups is stored as given, while Effects starts as its own empty list, so filling
        /// one does not fill the other; the IDs default to 0 when omitted.
        /// </summary>
        public FilterDTO(FilterType filterType, string name, string nameOriginal, int orderNumber, List<EffectsGroup> effectsGroups,
            uint id = 0, uint parentLayerID = 0, bool isHidden = false, uint layerID = 0)
        {
            FilterType = filterType;
            Name = name;
            NameOriginal = nameOriginal;
            OrderNumber = orderNumber;
            EffectsGroups = effectsGroups;
            ID = id;
            ParentLayerID = parentLayerID;
            IsHidden = isHidden;
            LayerID = layerID;
            Opacity = 1;
            BlendMode = MiplBlendMode.Normal;
            LayerEnabled = LayerEnabledEnum.Enable;
            Effects = new List<IEffectDTO>();
            State = Guid.NewGuid();
            MaskState = Guid.Empty;
        }

        public uint ID { get; }

        public uint ParentLayerID { get; }

        public uint LayerID { get; }

        public FilterType FilterType { get; }

        public string Name { get; set; }

        public string NameOriginal { get; }

        public int OrderNumber { get; }

        public List<EffectsGroup> EffectsGroups { get; }

        public List<IEffectDTO> Effects { get; set; }

        public IExtendedReadOnlyCollection<IFilterDTO> SubFilters { get; set; }

        public double Opacity { get; set; }

        public MiplBlendMode BlendMode { get; set; }

        public bool IsBlendModeChanged { get; set; }

        public LayerEnabledEnum LayerEnabled { get; set; }

        public bool IsHidden { get; private set; }

        public bool IsFilterWrapped { get; set; }

        /// <summary>
        /// The develop filter always stays first in its layer, so it is never moved.
        /// </summary>
        public bool IsFilterUnchangeable => FilterType == FilterType.DEVELOP;

        public List<byte> Mask { get; set; }

        public BitmapSource ImageMask { get; set; }

        public Guid State { get; private set; }

        public Guid MaskState { get; private set; }

        public bool IsMaskCached { get; private set; }

        /// <summary>
        /// Assigned once per instance; Clone copies it through MemberwiseClone, so a clone keeps
        /// its source's HistoryId.
        /// </summary>
        public Guid HistoryId { get; } = Guid.NewGuid();

        public void ChangeState()
        {
            State = Guid.NewGuid();
        }

        public void ChangeMaskState()
        {
            MaskState = Guid.NewGuid();
            // A fresh mask GUID clears the flag until SetMaskCachedFlag or a history restore sets
            // it again.
            IsMaskCached = false;
        }

        public void SetStateFromHistory(Guid guid)
        {
            State = guid;
        }

        public void SetMaskStateFromHistory(Guid guid)
        {
            MaskState = guid;
            // Unlike ChangeMaskState, restoring a saved mask GUID marks the mask as cached at
            // once.
            IsMaskCached = true;
        }

        public void SetMaskCachedFlag()
        {
            IsMaskCached = true;
        }

        public void SetIsHiddenFilter(bool isHidden)
        {
            IsHidden = isHidden;
        }

        /// <summary>
        /// Back to the state of a newly added filter: normal blending, full opacity and every
        /// effect that may be reset at its default.
        /// </summary>
        public void Reset()
        {
            Opacity = 1;
            BlendMode = MiplBlendMode.Normal;
            IsBlendModeChanged = false;
            // Only items that are concrete EffectDTO objects are reset; other IEffectDTO types in
            // Effects, and effects marked DoNotReset, keep their values and State.
            foreach (var effect in Effects.OfType<EffectDTO>().Where(x => !x.DoNotReset))
            {
                effect.Value = effect.Default;
                effect.OptionalData = effect.OptionalDataDefault;
                effect.ChangeState();
            }

            // The filter's State changes once at the end, even when no effect was reset.
            ChangeState();
        }

        /// <summary>
        /// Effects and sub-filters are copied too; the mask is shared.
        /// </summary>
        public object Clone()
        {
            var result = (FilterDTO)MemberwiseClone();
            // MemberwiseClone shares every reference, so Effects and SubFilters are replaced with
            // clones, but EffectsGroups still points at the source's list and its effect objects.
            // State is copied until the clone calls ChangeState, and a null Effects or SubFilters
            // stays null.
            result.Effects = Effects?.Select(x => (IEffectDTO)x.Clone()).ToList();
            result.SubFilters = SubFilters?.Select(x => (IFilterDTO)x.Clone()).ToExtendedReadOnly();
            return result;
        }
    }
}
