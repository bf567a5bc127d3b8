using System.Windows.Input;
using Common.Infrastructure.Logics;
using Prism.Events;

namespace Common.UserControls.Managers
{
    /// <summary>
    /// Base of the key handlers that turn the last pressed and released keys into events.
    /// </summary>
    public abstract class KeysManager
    {
        protected readonly IEventAggregator _eventAggregator = EventContainer.EventInstance.EventAggregator;

        protected abstract void LastKeyDownChanged(KeyEventArgs args);

        protected abstract void LastKeyUpChanged(KeyEventArgs args);
    }
}
