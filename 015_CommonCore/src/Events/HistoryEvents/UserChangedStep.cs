using Prism.Events;

namespace Common.Core.Events.HistoryEvents
{
    /// <summary>
    /// The user moved to another history step.
    /// </summary>
    public class UserChangedStep : PubSubEvent<bool>
    {
    }
}
