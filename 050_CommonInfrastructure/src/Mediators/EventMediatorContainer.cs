/*
 * Event groups are stored by type and looked up by the type argument, and each event wraps a
 * Reactive Extensions Subject. Push forwards a value to the subject's current observers. Subscribe
 * wraps the Rx subscription in an EventSubscription, and disposing that detaches the handler.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Subjects;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces;

namespace Common.Infrastructure.Mediators
{
    public class EventMediatorContainer : IEventMediatorContainer
    {
        private readonly Dictionary<Type, object> _eventGroups;

        public EventMediatorContainer()
        {
            _eventGroups = new Dictionary<Type, object>();
        }

        public T GetEvents<T>() where T : class
        {
            // A stored value that is not a T comes back as null from the as cast; a missing key
            // throws KeyNotFoundException carrying the type name.
            if (_eventGroups.TryGetValue(typeof(T), out var @event)) return @event as T;
            throw new KeyNotFoundException(typeof(T).Name);
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException on a second registration under the same key, and
        /// the key is not checked against the value's type.
        /// </summary>
        public void RegisterEventGroup(Type key, object value) => _eventGroups.Add(key, value);
    }

    public class EventMediatorEvent<T> : IEventMediatorEvent<T>, IDisposable
    {
        private readonly Subject<T> _subject;

        public EventMediatorEvent()
        {
            _subject = new Subject<T>();
        }


        public void Push(T eventArgs) => _subject.OnNext(eventArgs);

        public IEventSubscription Subscribe(Action<T> action)
        {
            return new EventSubscription(_subject.Subscribe(action));
        }

        public void Dispose()
        {
            _subject?.Dispose();
        }
    }

    public class EventSubscription : IEventSubscription
    {
        private readonly IDisposable _subscription;
        private volatile bool _disposed = false;

        internal EventSubscription(IDisposable subscription)
        {
            _subscription = subscription.OrThrowIfNull(nameof(_subscription));
        }

        public void Dispose()
        {
            if (!_disposed)
            {
                _subscription.Dispose();
                _disposed = true;
            }
        }
    }
}
