namespace Common.Infrastructure.Interfaces
{
    /// <summary>
    /// This interface marks specific classes as the event containers
    /// that can be used in EventMediator class for one to another events delivering.
    /// </summary>
    public interface IEventMediatorContainer
    {
        /// <summary>
        /// Get specific structure of events and action to call regarding those events.
        /// </summary>
        /// <typeparam name="T">Returning type of structure of events database.</typeparam>
        /// <returns>Instance of returning type.</returns>
        T GetEvents<T>() where T : class;
    }
}
