using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Common.Core.DTO;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Enums;

namespace Common.Core.Models.History
{
    /// <summary>
    /// Brings the filters of a layer to the state saved in a history step, through the layers
    /// manager so that the processing follows.
    /// </summary>
    public class FiltersGroupParserModel
    {
        private readonly ICommonLayersManager _layersManager;

        public FiltersGroupParserModel(ICommonLayersManager layersManager)
        {
            _layersManager = layersManager;
        }

        /// <summary>
        /// Removes the current filters that the step does not have: no history filter has their ID.
        /// </summary>
        public void DeleteWasteFilters(IImageDocument document, uint layerID, List<IFilterDTO> historyFilters, List<IFilterDTO> currentFilters, CancellationToken cancellationToken)
        {
            if (currentFilters == null)
            {
                return;
            }

            foreach (var filter in currentFilters.Where(x => historyFilters == null || historyFilters.All(h => h.ID != x.ID)).ToList())
            {
                cancellationToken.ThrowIfCancellationRequested();
                _layersManager.RemoveFilter(document, layerID, filter.ID, cancellationToken);
                currentFilters.Remove(filter);
            }
        }

        /// <summary>
        /// The current filter with the history filter's ID; else the one at the same place when it
        /// is of the same type.
        /// </summary>
        public IFilterDTO FindFilter(IFilterDTO historyFilter, int index, List<IFilterDTO> currentFilters)
        {
            if (currentFilters == null)
            {
                return null;
            }

            var filter = currentFilters.FirstOrDefault(x => x.ID == historyFilter.ID);
            if (filter == null && index < currentFilters.Count && currentFilters[index].FilterType == historyFilter.FilterType)
            {
                filter = currentFilters[index];
            }

            return filter;
        }

        public IFilterDTO AddFilter(IImageDocument document, uint layerID, IFilterDTO historyFilter)
        {
            return _layersManager.AddFilter(document, layerID, historyFilter.FilterType, historyFilter);
        }

        public void SetFiltersGroupUuid(IFiltersGroupDTO filtersGroup, string uuid)
        {
            filtersGroup.Uuid = uuid;
        }

        /// <summary>
        /// Sets the current effect to the saved value, optional data and its description where they
        /// differ; an effect the filter no longer has is skipped.
        /// </summary>
        public void CheckEffectState(IImageDocument document, uint layerID, uint filterID, IEffectDTO historyEffect, IEffectDTO currentEffect, CancellationToken cancellationToken)
        {
            if (historyEffect == null || currentEffect == null)
            {
                return;
            }

            cancellationToken.ThrowIfCancellationRequested();
            if (!historyEffect.Value.Equals(currentEffect.Value))
            {
                _layersManager.SetEffectParameter(document, currentEffect, historyEffect);
            }

            if (!Equals(historyEffect.OptionalData, currentEffect.OptionalData))
            {
                _layersManager.SetParameterOptionalData(document, currentEffect, historyEffect.OptionalData, cancellationToken);
            }

            if (historyEffect.OptionalDataInfo != currentEffect.OptionalDataInfo)
            {
                _layersManager.SetParameterOptionalDataInfo(document, currentEffect, historyEffect.OptionalDataInfo);
            }
        }

        /// <summary>
        /// Opacity, blending, the enabled state and the hidden flag of the filter as saved.
        /// </summary>
        public void CheckFilterValues(IImageDocument document, uint layerID, IFilterDTO historyFilter, IFilterDTO currentFilter)
        {
            (currentFilter as FilterDTO)?.SetIsHiddenFilter(historyFilter.IsHidden);

            if (!historyFilter.Opacity.Equals(currentFilter.Opacity))
            {
                _layersManager.SetFilterOpacity(document, layerID, currentFilter.ID, historyFilter.Opacity);
            }

            if (historyFilter.BlendMode != currentFilter.BlendMode)
            {
                _layersManager.SetFilterBlendMode(document, layerID, currentFilter.ID, historyFilter.BlendMode);
            }

            if (historyFilter.LayerEnabled != currentFilter.LayerEnabled)
            {
                _layersManager.SetFilterEnabled(document, layerID, currentFilter.ID, historyFilter.LayerEnabled == LayerEnabledEnum.Enable);
            }
        }
    }
}
