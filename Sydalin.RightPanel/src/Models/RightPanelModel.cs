using Common.Infrastructure.Events;
using Common.Infrastructure.Logics;

namespace Sydalin.RightPanel.Models
{
    /// <summary>
    /// Tells the program's parts that the right panel's histogram was shown or hidden.
    /// </summary>
    public class RightPanelModel
    {
        public void HistogramVisibilityChanged(bool isVisible)
        {
            EventContainer.EventInstance.EventAggregator.GetEvent<HistogramVisibilityChangedEvent>().Publish(isVisible);
        }
    }
}
