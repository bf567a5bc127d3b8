// Stand-in for Prism's event aggregator (Prism.Events): typed publish / subscribe events, held by type.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Prism.Events
{
    public enum ThreadOption
    {
        PublisherThread,
        UIThread,
        BackgroundThread
    }

    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> _events = new Dictionary<Type, EventBase>();
        private readonly SynchronizationContext _syncContext = SynchronizationContext.Current;

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (_events)
            {
                if (!_events.TryGetValue(typeof(TEventType), out var existing))
                {
                    existing = new TEventType { SynchronizationContext = _syncContext };
                    _events[typeof(TEventType)] = existing;
                }

                return (TEventType)existing;
            }
        }
    }

    /// <summary>
    /// This stub's token only identifies a subscription; Prism's is IDisposable and ends the
    /// subscription when disposed.
    /// </summary>
    public class SubscriptionToken
    {
    }

    public abstract class EventBase
    {
        private readonly List<Subscription> _subscriptions = new List<Subscription>();

        public SynchronizationContext SynchronizationContext { get; set; }

        protected SubscriptionToken InternalSubscribe(Delegate action, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
        {
            var subscription = new Subscription(action, threadOption, keepSubscriberReferenceAlive);
            lock (_subscriptions)
            {
                _subscriptions.Add(subscription);
            }

            return subscription.Token;
        }

        protected void InternalPublish(params object[] arguments)
        {
            List<Subscription> subscriptions;
            lock (_subscriptions)
            {
                _subscriptions.RemoveAll(s => !s.IsAlive);
                subscriptions = _subscriptions.ToList();
            }

            foreach (var subscription in subscriptions)
            {
                var action = subscription.GetAction();
                if (action == null)
                {
                    continue;
                }

                switch (subscription.ThreadOption)
                {
                    // With no synchronization context, this stub runs a UIThread subscriber on the
                    // publisher thread, and on that context it runs it inline; Prism throws on
                    // such a subscribe and always posts.
                    case ThreadOption.UIThread when SynchronizationContext != null && SynchronizationContext.Current != SynchronizationContext:
                        SynchronizationContext.Post(_ => action.DynamicInvoke(arguments), null);
                        break;
                    case ThreadOption.BackgroundThread:
                        Task.Run(() => action.DynamicInvoke(arguments));
                        break;
                    default:
                        action.DynamicInvoke(arguments);
                        break;
                }
            }
        }

        public virtual void Unsubscribe(SubscriptionToken token)
        {
            lock (_subscriptions)
            {
                _subscriptions.RemoveAll(s => s.Token == token);
            }
        }

        protected void InternalUnsubscribe(Delegate action)
        {
            lock (_subscriptions)
            {
                _subscriptions.RemoveAll(s => Equals(s.GetAction(), action));
            }
        }

        private class Subscription
        {
            private readonly Delegate _strongAction;
            private readonly WeakReference _target;
            private readonly System.Reflection.MethodInfo _method;
            private readonly Type _delegateType;

            public Subscription(Delegate action, ThreadOption threadOption, bool keepAlive)
            {
                ThreadOption = threadOption;
                if (keepAlive || action.Target == null || action.Method.IsStatic)
                {
                    _strongAction = action;
                }
                else
                {
                    _target = new WeakReference(action.Target);
                    _method = action.Method;
                    _delegateType = action.GetType();
                }
            }

            public SubscriptionToken Token { get; } = new SubscriptionToken();

            public ThreadOption ThreadOption { get; }

            public bool IsAlive => _strongAction != null || _target.IsAlive;

            public Delegate GetAction()
            {
                if (_strongAction != null)
                {
                    return _strongAction;
                }

                var target = _target.Target;
                return target == null ? null : Delegate.CreateDelegate(_delegateType, target, _method);
            }
        }
    }

    public class PubSubEvent : EventBase
    {
        public SubscriptionToken Subscribe(Action action) => Subscribe(action, ThreadOption.PublisherThread);

        public SubscriptionToken Subscribe(Action action, bool keepSubscriberReferenceAlive) =>
            Subscribe(action, ThreadOption.PublisherThread, keepSubscriberReferenceAlive);

        public SubscriptionToken Subscribe(Action action, ThreadOption threadOption, bool keepSubscriberReferenceAlive = false) =>
            InternalSubscribe(action, threadOption, keepSubscriberReferenceAlive);

        public void Publish() => InternalPublish();

        public void Unsubscribe(Action action) => InternalUnsubscribe(action);
    }

    public class PubSubEvent<TPayload> : EventBase
    {
        public SubscriptionToken Subscribe(Action<TPayload> action) => Subscribe(action, ThreadOption.PublisherThread);

        public SubscriptionToken Subscribe(Action<TPayload> action, bool keepSubscriberReferenceAlive) =>
            Subscribe(action, ThreadOption.PublisherThread, keepSubscriberReferenceAlive);

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive = false) =>
            InternalSubscribe(action, threadOption, keepSubscriberReferenceAlive);

        public void Publish(TPayload payload) => InternalPublish(payload);

        public void Unsubscribe(Action<TPayload> action) => InternalUnsubscribe(action);
    }
}
