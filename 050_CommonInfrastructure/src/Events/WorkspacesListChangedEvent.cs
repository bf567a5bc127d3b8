using Prism.Events;

namespace Common.Infrastructure.Events
{
    /// <summary>
    /// Отправляется когда в воркспейсы добавился новый воркспейс или удалился какой-либо.
    /// </summary>
    public class WorkspacesListChangedEvent : PubSubEvent { }
}
