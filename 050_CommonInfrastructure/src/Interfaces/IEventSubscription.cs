using System;

namespace Common.Infrastructure.Interfaces
{
    /// <summary>
    /// A subscription to a mediator event; disposing it ends the subscription.
    /// </summary>
    public interface IEventSubscription : IDisposable
    {
    }
}
