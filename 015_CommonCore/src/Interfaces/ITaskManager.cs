/*
 * Declares a scheduler that runs actions and functions on worker threads by priority and
 * sub-priority. Registered task providers feed it, its queues can be cleared per priority, and
 * Stop is a separate call.
 */
using Common.Infrastructure.Enums;
using System.Threading.Tasks;
using System.Threading;
using System;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// Runs actions on worker threads by priority.
    /// </summary>
    public interface ITaskManager
    {
        bool IsRunning { get; }

        /// <summary>
        /// Defaults are normal priority and low sub-priority; the overloads that also take a string
        /// id match ChangeOperationSubPriority, which takes a key string and returns a bool.
        /// </summary>
        void Schedule(Action action, PriorityEnum priority = PriorityEnum.NormalPriority, SubPriorityEnum subPriority = SubPriorityEnum.LowPriority);

        void Schedule(string id, Action action, PriorityEnum priority = PriorityEnum.NormalPriority, SubPriorityEnum subPriority = SubPriorityEnum.LowPriority);

        Task<T> ScheduleAsync<T>(Func<T> func, PriorityEnum priority = PriorityEnum.NormalPriority, SubPriorityEnum subPriority = SubPriorityEnum.LowPriority);

        Task ScheduleAsync(Action action, PriorityEnum priority = PriorityEnum.NormalPriority, SubPriorityEnum subPriority = SubPriorityEnum.LowPriority);

        Task<T> ScheduleAsync<T>(string id, Func<T> func, PriorityEnum priority = PriorityEnum.NormalPriority, SubPriorityEnum subPriority = SubPriorityEnum.LowPriority);

        Task ScheduleAsync(string id, Action action, PriorityEnum priority = PriorityEnum.NormalPriority, SubPriorityEnum subPriority = SubPriorityEnum.LowPriority);

        /// <summary>
        /// Takes a thread count and a thread priority, normal by default, for the threads that run
        /// the provider's actions.
        /// </summary>
        void RegisterTaskProvider(ITaskProvider taskProvider, int threadsCount, ThreadPriority threadPriority = ThreadPriority.Normal, PriorityEnum priority = PriorityEnum.NormalPriority);

        bool ChangeOperationSubPriority(string operationKey, SubPriorityEnum newSubPriority);

        void ClearQueue(PriorityEnum priority);

        void Stop();
    }
}
