using System;

namespace Common.Infrastructure.Interfaces
{
    /// <summary>
    /// The interface marks classes as defined events containers.
    /// Defined events are called by calling their subscribers.
    /// </summary>
    public interface IEventMediatorEvent<T>
    {
        /// <summary>
        /// Subscribe an action to the defined event.
        /// </summary>
        /// <param name="action">Binding action.</param>
        /// <returns>Event subscription.</returns>
        IEventSubscription Subscribe(Action<T> action);

        /// <summary>
        /// Call an event by calling its subscribers.
        /// </summary>
        /// <param name="eventArgs">Call event parameter.</param>
        void Push(T eventArgs);
    }
}
