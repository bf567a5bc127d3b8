using Prism.Events;

namespace Common.Core.Events.DocumentEvents
{
    /// <summary>
    /// The list of workspaces changed.
    /// </summary>
    public class WorkspacesListChanged : PubSubEvent
    {
    }
}
