/*
 * Runs delegates on the thread that owns a WPF Dispatcher. Every Invoke and InvokeAsync overload
 * first calls CheckAccess: on the owner thread the delegate runs inline at once, and on any other
 * thread it is queued on the dispatcher. Priority therefore only matters for calls from another
 * thread. The synchronous overloads block until the delegate finishes and default to Send, while
 * the async overload without a priority defaults to Normal.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Threading;
using Common.Infrastructure.Extensions;

namespace Common.Infrastructure.ApplicationEnvironment
{
    public class ApplicationDispatcher : IDispatcher
    {
        private readonly Dispatcher _dispatcher;

        public ApplicationDispatcher(Dispatcher dispatcher)
        {
            _dispatcher = dispatcher.OrThrowIfNull(nameof(dispatcher));
        }

        public void Invoke(Action action, DispatcherPriority priority)
        {
            if (CheckIsUIThread())
            {
                // Running inline skips the queue, so the priority argument is ignored here and any
                // exception from the action goes straight to the caller.
                action();
                return;
            }

            _dispatcher.Invoke(action, priority);
        }

        public TResult Invoke<TResult>(Func<TResult> func)
        {
            if (CheckIsUIThread())
            {
                return func();
            }

            return _dispatcher.Invoke(func, DispatcherPriority.Send);
        }

        public void Invoke(Action action)
        {
            Invoke(action, DispatcherPriority.Send);
        }

        public async Task InvokeAsync(Action action, DispatcherPriority priority)
        {
            if (CheckIsUIThread())
            {
                // On the owner thread the action finishes before the method returns, so the task
                // is already complete, and any exception it throws is stored in that task rather
                // than thrown.
                action();
            }
            else
            {
                // ConfigureAwait(false) lets the method finish on whichever thread completes the
                // operation instead of going back to the caller's context.
                await _dispatcher.BeginInvoke(action, priority)
                    .Task
                    .ConfigureAwait(false);
            }
        }

        public async Task<TResult> InvokeAsync<TResult>(Func<TResult> func, DispatcherPriority priority)
        {
            if (CheckIsUIThread())
            {
                return func();
            }

            return await _dispatcher.InvokeAsync(func, priority)
                .Task
                .ConfigureAwait(false);
        }

        public Task InvokeAsync(Action action)
        {
            return InvokeAsync(action, DispatcherPriority.Normal);
        }

        public DispatcherTimer CreateDispatcherTimer(DispatcherPriority dispatcherPriority)
        {
            // The timer is bound to this dispatcher, so its ticks run on the dispatcher's thread
            // no matter which thread creates it.
            return new DispatcherTimer(dispatcherPriority, _dispatcher);
        }

        /// <summary>
        /// Check is current thread
        /// </summary>
        /// <returns>
        /// True - if current thread is UI-thread
        /// </returns>
        private bool CheckIsUIThread()
        {
            return _dispatcher.CheckAccess();
        }
    }
}
