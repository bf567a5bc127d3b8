/*
 * Sets up the hand mode's surroundings when it is entered. NavigateTo applies the document's
 * layout through the layers manager and then publishes true on the zoom, compare and quick-compare
 * toolbar events; NavigateFrom does nothing.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.ImageView;
using static Common.Infrastructure.Events.TopToolbarEnabledEvents;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;
using Prism.Events;

namespace Common.Hand.Models
{
    public class HandModel
    {
        protected readonly IEventAggregator _eventAggregator;
        private readonly ILayersManager _layersManager;

        public HandModel(ILayersManager layersManager)
        {
            // The aggregator comes from the static event container rather than from the
            // constructor, so these publications reach whoever subscribed on that shared instance.
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            _layersManager = layersManager.OrThrowIfNull(nameof(layersManager));
        }

        public void NavigateTo(IImageDocument document)
        {
            _layersManager?.SetCurrentModeLayout(document);

            // Each of the three events carries true, and nothing in this class ever publishes
            // false.
            _eventAggregator.GetEvent<ZoomEnabled>().Publish(true);
            _eventAggregator.GetEvent<CompareEnabled>().Publish(true);
            _eventAggregator.GetEvent<QuickCompareEnabled>().Publish(true);
        }

        public void NavigateFrom()
        {
        }
    }
}
