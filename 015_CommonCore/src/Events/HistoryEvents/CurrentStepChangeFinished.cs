using Prism.Events;

namespace Common.Core.Events.HistoryEvents
{
    /// <summary>
    /// A history step has been applied.
    /// </summary>
    public class CurrentStepChangeFinished : PubSubEvent
    {
    }
}
