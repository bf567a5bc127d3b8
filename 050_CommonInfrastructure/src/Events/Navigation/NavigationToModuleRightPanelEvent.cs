using Common.Infrastructure.Enums;
using Prism.Events;

namespace Common.Infrastructure.Events.Navigation
{
    /// <summary>
    /// Событие о навигационном переходе в какой-либо модуль.
    /// </summary>
    public class NavigationToModuleRightPanelEvent : PubSubEvent<NavigationToViewRightPanelEnum>
    { }
}
