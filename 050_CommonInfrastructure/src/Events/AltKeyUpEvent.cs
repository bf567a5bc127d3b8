using System.Windows.Input;
using Prism.Events;

namespace Common.Infrastructure.Events
{
    /// <summary>
    /// Сообщение об отпускании Alt.
    /// </summary>
    public class AltKeyUpEvent : PubSubEvent<KeyEventArgs>
    { }
}
