using Prism.Events;

namespace Common.Core.Events.DocumentEvents
{
    /// <summary>
    /// The user asked to import a pack of looks (a new look group).
    /// </summary>
    public class LoadNewGroup : PubSubEvent
    {
    }
}
