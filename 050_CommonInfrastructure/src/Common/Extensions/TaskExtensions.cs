using System.Threading.Tasks;
using Common.Infrastructure.Logics.Loggers;

namespace Common.Infrastructure.Common.Extensions
{
    public static class TaskExtensions
    {
        /// <summary>
        /// Lets a task run on without awaiting it; a fault is logged instead of being lost.
        /// </summary>
        public static void DontAwait(this Task task)
        {
            task?.ContinueWith(t => Log.Error(t.Exception.GetBaseException()), TaskContinuationOptions.OnlyOnFaulted);
        }
    }
}
