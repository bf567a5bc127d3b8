using System;
using Common.Core.DataModels.Filters;
using Common.Core.DataModels.Parameters;
using Common.Core.Events.DocumentEvents;
using Common.Infrastructure.Logics;
using Prism.Events;

namespace Sydalin.Filters.Models
{
    /// <summary>
    /// The document side of a group of filters (a panel tab): passes on the changes of the
    /// layer's filters that its filters follow.
    /// </summary>
    public class FiltersGroupModel
    {
        public event Action<FiltersGroupChangedParameters> FiltersGroupChanged;
        public event Action<FilterUpdatedParameters> FilterUpdated;
        public event Action<EffectUpdatedParameters> EffectUpdated;
        public event Action<uint> BrushReinitialized;

        public FiltersGroupModel()
        {
            var eventAggregator = EventContainer.EventInstance.EventAggregator;
            eventAggregator.GetEvent<FiltersGroupChanged>().Subscribe(x => FiltersGroupChanged?.Invoke(x), ThreadOption.UIThread, true);
            eventAggregator.GetEvent<FilterUpdated>().Subscribe(x => FilterUpdated?.Invoke(x), ThreadOption.UIThread, true);
            eventAggregator.GetEvent<EffectUpdated>().Subscribe(x => EffectUpdated?.Invoke(x), ThreadOption.UIThread, true);
            eventAggregator.GetEvent<ReinitBrush>().Subscribe(x => BrushReinitialized?.Invoke(x), ThreadOption.UIThread, true);
        }
    }
}
