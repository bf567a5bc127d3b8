using Prism.Events;

namespace Common.Core.Events.HistoryEvents
{
    /// <summary>
    /// The current history step changed; the payload is its ID.
    /// </summary>
    public class CurrentStepChanged : PubSubEvent<string>
    {
    }
}
