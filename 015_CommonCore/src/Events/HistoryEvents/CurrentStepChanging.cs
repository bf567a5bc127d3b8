using Prism.Events;

namespace Common.Core.Events.HistoryEvents
{
    /// <summary>
    /// A history step is being applied.
    /// </summary>
    public class CurrentStepChanging : PubSubEvent
    {
    }
}
