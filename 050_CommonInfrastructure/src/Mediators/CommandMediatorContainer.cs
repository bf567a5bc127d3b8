/*
 * A singleton, created lazily under a lock with a second null check, that holds one registered
 * mediator container as an object. Registering replaces the previous container. GetMediator casts
 * it, so it gives null before any registration and throws InvalidCastException when T does not
 * match.
 */
namespace Common.Infrastructure.Mediators
{
    public class CommandMediatorContainer
    {
        private static readonly object _syncRoot = new object();

        private static CommandMediatorContainer _instance;
        private object _commandMediator;

        public static CommandMediatorContainer Instance
        {
            get
            {
                if (_instance == null)
                    lock (_syncRoot)
                    {
                        if (_instance == null) _instance = new CommandMediatorContainer();
                    }

                return _instance;
            }
        }

        public void RegisterMediatorContainer<T>(T commandMediatorContainer) where T : class
        {
            _commandMediator = commandMediatorContainer;
        }

        public T GetMediator<T>() where T : class => (T)_commandMediator;
    }
}
