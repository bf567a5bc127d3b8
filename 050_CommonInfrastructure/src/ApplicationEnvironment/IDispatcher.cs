namespace Common.Infrastructure.ApplicationEnvironment
{
    using System;
    using System.Threading.Tasks;
    using System.Windows.Threading;

    /// <summary>
    /// Interface IDispatcher
    /// </summary>
    public interface IDispatcher
    {
        /// <summary>
        /// Invokes the specified function.
        /// </summary>
        /// <typeparam name="TResult">The type of the T result.</typeparam>
        /// <param name="func">The function.</param>
        /// <returns>TResult.</returns>
        TResult Invoke<TResult>(Func<TResult> func);

        /// <summary>
        /// Invokes the specified action.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <param name="priority">The priority.</param>
        void Invoke(Action action, DispatcherPriority priority);

        /// <summary>
        /// Invokes the specified action.
        /// </summary>
        /// <param name="action">The action.</param>
        void Invoke(Action action);

        /// <summary>
        /// Invokes the asynchronous.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <param name="priority">The priority.</param>
        /// <returns>System.Threading.Tasks.Task.</returns>
        Task InvokeAsync(Action action, DispatcherPriority priority);

        /// <summary>
        /// Invokes the asynchronous.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <returns>System.Threading.Tasks.Task.</returns>
        Task InvokeAsync(Action action);

        /// <summary>
        /// Creates the dispatcher timer.
        /// </summary>
        /// <param name="dispatcherPriority">The dispatcher priority.</param>
        /// <returns>DispatcherTimer.</returns>
        DispatcherTimer CreateDispatcherTimer(DispatcherPriority dispatcherPriority);

        /// <summary>
        /// Invokes the asynchronous.
        /// </summary>
        /// <typeparam name="TResult">The type of the T result.</typeparam>
        /// <param name="func">The function.</param>
        /// <param name="priority">The priority.</param>
        /// <returns>Task&lt;TResult&gt;.</returns>
        Task<TResult> InvokeAsync<TResult>(Func<TResult> func, DispatcherPriority priority);
    }
}
