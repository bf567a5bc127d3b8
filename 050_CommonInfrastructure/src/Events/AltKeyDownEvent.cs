/*
 * Prism aggregator event that carries WPF KeyEventArgs to its subscribers.
 */
using System.Windows.Input;
using Prism.Events;

namespace Common.Infrastructure.Events
{
    public class AltKeyDownEvent : PubSubEvent<KeyEventArgs>
    {
    }
}
