/*
 * Holds one process-wide Prism IEventAggregator behind an eagerly created singleton.
 * SetEventAggregator can put in a specific aggregator; otherwise the first read of EventAggregator
 * creates a default one.
 */
using Prism.Events;

namespace Common.Infrastructure.Logics
{
    public class EventContainer
    {
        private static readonly EventContainer _eventInstance = new EventContainer();
        /// <summary>
        /// This field is static, so every caller shares it. Singletons such as NavigationManager
        /// copy it in their constructors, so a later SetEventAggregator does not reach them.
        /// </summary>
        private static IEventAggregator _eventAggregator;

        public static EventContainer EventInstance
        {
            get
            {
                return _eventInstance;
            }
        }

        public IEventAggregator EventAggregator
        {
            get
            {
                // Created lazily with no lock.
                if (_eventAggregator == null)
                {
                    _eventAggregator = new EventAggregator();
                }

                return _eventAggregator;
            }
        }

        public static void SetEventAggregator(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }
    }
}
