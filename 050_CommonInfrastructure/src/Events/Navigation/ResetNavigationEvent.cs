using Prism.Events;

namespace Common.Infrastructure.Events.Navigation
{
    /// <summary>
    /// Чистит навигационные настройки, нужно вызвать перед очисткой модели Workspace.
    /// </summary>
    public class ResetNavigationEvent : PubSubEvent
    { }
}
