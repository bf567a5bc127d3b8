/*
 * Turns a filter's effect models into the view-model items of a main list and an advanced list.
 * Non-advanced Groups become a tab group, and Effects groups become sections with headers and
 * separators. Visible effects that no Virtual group lists are then appended. Effects are matched
 * to DTO entries by ParamName and Name and filtered by the overridable CheckCondition. They are
 * grouped by runtime type, so all curves models merge into one CurvesViewModel, the only place the
 * render manager is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Core.DataModels;
using Common.Core.DTO;
using Common.Core.Enums;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.MVVM;
using Common.MVVM.Extensions;
using Common.Filters.Interfaces;
using Sydalin.Filters.Models;
using Sydalin.Filters.Models.Effects;
using Sydalin.Filters.ViewModels;
using Sydalin.Filters.ViewModels.BaseEffects;
using Sydalin4.Filters.DataModels;
using Sydalin4.Filters.ViewModels;

namespace Sydalin4.Filters.Models.Filters
{
    public class FilterModel : Sydalin.Filters.Models.FilterModel
    {
        private readonly IRenderManager _renderManager;
        /// <summary>
        /// This one instance is added between sections, so it can appear several times in one list.
        /// </summary>
        private readonly FilterSeparatorViewModel _separator;

        public virtual bool IsMenuVisible => true;

        public virtual bool IsMaskingEnabled => true;

        public virtual event Action<bool> FilterApplicableChanged;

        public FilterModel(FiltersGroupModel filtersGroup, IFilterDTO filter, IImageDocument document, IRenderManager renderManager, IEffectsFactory effectsFactory) 
            : base(filtersGroup, filter, document, effectsFactory)
        {
            _separator = new FilterSeparatorViewModel();
            _renderManager = renderManager;
        }

        /// <summary>
        /// The default rule drops hidden effects. It is applied when effects are collected and
        /// again in CreateItems.
        /// </summary>
        protected virtual bool CheckCondition(IEffectModel effectModel)
        {
            return !effectModel.IsHidden;
        }

        public virtual List<ObservableItem> GetFilterItems()
        {
            var filterDTO = GetDTO();
            List<ObservableItem> filterItems;

            // When groups exist, items come in this order: tabs, then effect sections, then
            // leftover effects. Without groups, all visible effects are grouped by type directly.
            if (filterDTO.EffectsGroups.HasItems())
            {
                filterItems = new List<ObservableItem>();

                var tabItems = filterDTO.EffectsGroups.Where(x => !x.IsAdvanced &&
                                                                  x.GroupType == EffectsGroupType.Groups);
                filterItems.AddIfNotNull(GetTabItems(tabItems));

                var effectsGroup = filterDTO.EffectsGroups.Where(x => x.GroupType == EffectsGroupType.Effects);
                filterItems.AddRange(GetFilterItems(effectsGroup));

                // Effects listed in Virtual groups are left out of the leftovers, using the same
                // ParamName and Name match as IsEquals.
                var groupedEffects = filterDTO.GetGroupedEffects(EffectsGroupType.Virtual);
                var ungroupedItems = GetFilteredEffects()
                    .Where(x => !groupedEffects.Any(y => IsEquals(x, y)))
                    .ToList()
                    .GroupBy(x => x.GetType())
                    .SelectMany(CreateItems);

                filterItems.AddRange(ungroupedItems);
            }
            else
            {
                filterItems = GetFilteredEffects()
                              .GroupBy(x => x.GetType())
                              .SelectMany(CreateItems)
                              .ToList();
            }

            return filterItems;
        }

        private IEnumerable<IEffectModel> GetFilteredEffects()
        {
            return Effects.Where(CheckCondition);
        }

        public virtual List<ObservableItem> GetFilterItemsAdvanced()
        {
            var advancedGroupsItems = new List<ObservableItem>();

            // A DTO that is not a FilterDTO, or that has no groups, gives an empty list.
            var filterDTO = GetDTO() as FilterDTO;

            // Where never returns null, so once groups exist the branch below runs even when no
            // AdvGroups match.
            var tabItems = filterDTO?.EffectsGroups?.Where(x => x.GroupType == EffectsGroupType.AdvGroups);
            if (tabItems != null)
            {
                var effectsGroup = filterDTO.EffectsGroups.Where(x => x.IsAdvanced &&
                                                                      x.GroupType == EffectsGroupType.Groups);
                advancedGroupsItems.AddRange(GetFilterItems(tabItems));
                advancedGroupsItems.AddIfNotNull(GetTabItems(effectsGroup));
            }

            return advancedGroupsItems;
        }

        
        /// <summary>
        /// Items follow the order of the group's effect DTOs. One DTO can match several models, and
        /// GroupBy keeps each type at the position where it first appears.
        /// </summary>
        protected List<ObservableItem> GetFilterItems(EffectsGroup effectsGroup)
        {
            return effectsGroup.Effects
                               .SelectMany(CreateModels)
                               .GroupBy(x => x.GetType())
                               .SelectMany(CreateItems)
                               .ToList();
        }

        protected List<ObservableItem> GetFilterItems(IEnumerable<EffectsGroup> effectsGroups)
        {
            var filterItems = new List<ObservableItem>();
            // Manual enumeration tells the loop whether another group follows, so separators
            // appear only between sections. For example, groups A with 2 items, B with none and C
            // with 1 give: header A, 2 items, separator, header B, header C, item. The loop ends
            // when Current is null.
            using (var enumerator = effectsGroups.GetEnumerator())
            {
                enumerator.MoveNext();
                while (enumerator.Current != null)
                {
                    filterItems.AddIfNotNull(CreateHeader(enumerator.Current.GroupName));
                    var items = GetFilterItems(enumerator.Current);
                    filterItems.AddRangeIfNotNull(items);
                    if (enumerator.MoveNext() && items.HasItems())
                        filterItems.Add(_separator);
                }
            }
            return filterItems;
        }

        protected virtual TabGroupViewModel GetTabGroupViewModel(List<TabViewModel> tabViewModels)
        {
            return new TabGroupViewModel(tabViewModels);
        }

        /// <summary>
        /// The result is null when there are no Groups entries, so the caller's AddIfNotNull skips
        /// it.
        /// </summary>
        private TabGroupViewModel GetTabItems(IEnumerable<EffectsGroup> tabGroup)
        {
            var tabViewModels = tabGroup
                .Where(x => x.GroupType == EffectsGroupType.Groups)
                .Select(tab => new TabViewModel(tab.GroupName, tab.Color, GetFilterItems(tab)))
                .ToList();

            if (!tabViewModels.HasItems())
            {
                return null;
            }

            return GetTabGroupViewModel(tabViewModels);
        }

        private IEnumerable<ObservableItem> CreateItems(IGrouping<Type, IEffectModel> group)
        {
            // All curves models collapse into one view; they have already passed CheckCondition
            // upstream.
            if (group.Key == typeof(CurvesDataModel))
            {
                var curveModels = group.OfType<CurvesDataModel>();
                return new CurvesViewModel(_renderManager, curveModels).ToSingleItemList();
            }

            // CreateItem returns null for model types it does not handle.
            var items = group
                .Where(CheckCondition)
                .Select(CreateItem);

            return items;
        }

        protected ObservableItem CreateItem(IEffectModel effect)
        {
            switch (effect)
            {
                case ComboBoxModel combobox:
                {
                    // The combobox options are read from the expanded filter data under its
                    // parameter name. A value that is not a List<string> becomes null.
                    var optionalData = GetExpandedFilterData(combobox.ParamName) as List<string>;
                    return new ComboboxViewModel(combobox, optionalData);
                }
                case CheckBoxModel checkbox:
                    return new CheckboxViewModel(checkbox);
                case ToggleButtonModel toggleButton:
                    return new Sydalin4.Filters.ViewModels.Buttons.ToggleButtonViewModel(toggleButton);
                case ISliderEffectModel slider:
                    return CreateSliderViewModel(slider);
            }

            return null;
        }

        protected virtual SliderViewModel CreateSliderViewModel(ISliderEffectModel slider)
        {
            return new SliderViewModel(slider);
        }

        /// <summary>
        /// The result is false when there is no document or no current layer.
        /// </summary>
        protected bool IsCurrentLayerRaw()
        {
            return _document?.CurrentLayer?.IsRaw ?? default;
        }

        /// <summary>
        /// The result is the first effect with this parameter name, or null if none matches or the
        /// match is not an EffectModel.
        /// </summary>
        protected override EffectModel GetEffect(string paramName)
        {
            return Effects.FirstOrDefault(x => x.ParamName == paramName) as EffectModel;
        }

        protected override EffectModel GetEffect(string paramName, string effectName)
        {
            return Effects.FirstOrDefault(x => x.ParamName == paramName && x.EffectName == effectName) as EffectModel;
        }

        protected override OptionalDataModel<T> GetOptionalData<T>(string paramName)
        {
            return Effects.OfType<OptionalDataModel<T>>().FirstOrDefault(x => x.ParamName == paramName);
        }
        
        private IEnumerable<IEffectModel> CreateModels(IEffectDTO effectDTO)
        {
            return GetFilteredEffects()
                .Where(model => IsEquals(model, effectDTO));
        }

        /// <summary>
        /// Both ParamName and Name must be equal. This rule links DTO entries to models and also
        /// excludes effects that Virtual groups list.
        /// </summary>
        private static bool IsEquals(IEffectModel model, IEffectDTO effectDTO)
        {
            return model.ParamName == effectDTO.ParamName && model.Name == effectDTO.Name;
        }

        private static GroupHeaderViewModel CreateHeader(string currentGroupName)
        {
            if (currentGroupName == null)
            {
                return null;
            }

            return new GroupHeaderViewModel(currentGroupName);
        }

        /// <summary>
        /// Reports the opening under the filter's original name and does nothing when there is no
        /// document.
        /// </summary>
        public void AdvancedSettingsOpened()
        {
            _document?.FiltersService.AdvancedSettingsOpen(_filterDTO.NameOriginal, _document.Guid);
        }
    }
}
