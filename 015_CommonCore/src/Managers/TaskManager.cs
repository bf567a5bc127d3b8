/*
 * Runs scheduled actions and functions on dedicated worker threads grouped by priority. All
 * operations go into one OperationsPool holding a queue per PriorityEnum value, and each settings
 * entry starts workers reading the queue of its task priority: one resident worker plus
 * non-resident ones given the entry's idle timeout. Scheduling wraps the delegate in an operation
 * built with its priority and enqueues it with a sub-priority, and the awaitable forms return the
 * task the factory pairs with that operation. Task providers get their own workers outside the
 * pool. Stop disposes the pool workers and clears the pool, and Restart rebuilds both from the
 * saved settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common.Core.Interfaces;
using Common.Core.Tasks;
using Common.Core.Tasks.OperationItems;
using Common.Core.Tasks.Processors;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;
using Unity;

namespace Common.Core.Managers
{
    public sealed class TaskManager : ITaskManager, IRestartable
    {
        /// <summary>
        /// Idle timeout given to every worker created for a task provider.
        /// </summary>
        private static readonly TimeSpan SeparateThreadsIdleTime = TimeSpan.FromMinutes(3);

        /// <summary>
        /// Guards Init, Stop and Restart; Restart holds it while calling both, which works because
        /// a Monitor lock can be re-entered by the same thread.
        /// </summary>
        private readonly Object _sync = new Object();

        /// <summary>
        /// Kept so Restart rebuilds from the same settings; a null argument is replaced by the
        /// defaults before it is stored.
        /// </summary>
        private List<TasksManagerSettings> _settings;
        private OperationsPool _operationsPool;

        private List<OperationsProcessorBase> _threads;
        /// <summary>
        /// Filled only by RegisterTaskProvider; Stop, Restart and Ids work only on _threads, so
        /// these workers are neither disposed nor rebuilt there.
        /// </summary>
        private readonly List<OperationsProcessorBase> _providerThreads;

        /// <summary>
        /// The parameterless constructor, marked for Unity, passes null and so ends up with the
        /// default settings.
        /// </summary>
        [InjectionConstructor]
        public TaskManager() : this(null) { }
        
        public TaskManager (List<TasksManagerSettings> settings)
        {
            _providerThreads = new List<OperationsProcessorBase>();
            Init(settings);
        }

        public bool IsRunning { get; private set; }

        public void Schedule (Action action, PriorityEnum priority = PriorityEnum.NormalPriority, SubPriorityEnum subPriority = SubPriorityEnum.LowPriority)
        {
            // The priority is built into the operation, and the sub-priority is passed separately
            // to the pool.
            var op = OperationFactory.Create(action, (int)priority);
            EnqueueOperation(priority, subPriority, op);
        }

        public void Schedule(string id, Action action, PriorityEnum priority = PriorityEnum.NormalPriority, SubPriorityEnum subPriority = SubPriorityEnum.LowPriority)
        {
            var op = OperationFactory.Create(id, action, (int)priority);
            EnqueueOperation(priority, subPriority, op);
        }
        
        public Task<T> ScheduleAsync<T> (Func<T> func, PriorityEnum priority = PriorityEnum.NormalPriority, SubPriorityEnum subPriority = SubPriorityEnum.LowPriority)
        {
            // Nothing here waits; the caller awaits the task the factory paired with this
            // operation.
            var (operation, task) = OperationFactory.CreateAwaitable(func, (int)priority);
            EnqueueOperation(priority, subPriority, operation);

            return task;
        }

        public Task ScheduleAsync (Action action, PriorityEnum priority = PriorityEnum.NormalPriority, SubPriorityEnum subPriority = SubPriorityEnum.LowPriority)
        {
            var (operation, task) = OperationFactory.CreateAwaitable(action, (int)priority);
            EnqueueOperation(priority, subPriority, operation);

            return task;
        }

        public Task<T> ScheduleAsync<T>(string id, Func<T> func, PriorityEnum priority = PriorityEnum.NormalPriority, SubPriorityEnum subPriority = SubPriorityEnum.LowPriority)
        {
            // The id forms pass an id string to the factory together with the delegate.
            var (operation, task) = OperationFactory.CreateAwaitable(id, func, (int)priority);
            EnqueueOperation(priority, subPriority, operation);

            return task;
        }

        public Task ScheduleAsync(string id, Action action, PriorityEnum priority = PriorityEnum.NormalPriority, SubPriorityEnum subPriority = SubPriorityEnum.LowPriority)
        {
            var (operation, task) = OperationFactory.CreateAwaitable(id, action, (int)priority);
            EnqueueOperation(priority, subPriority, operation);

            return task;
        }

        public void RegisterTaskProvider(ITaskProvider taskProvider, int threadsCount, ThreadPriority threadPriority = ThreadPriority.Normal, PriorityEnum priority = PriorityEnum.NormalPriority)
        {
            // A zero or negative count throws before any worker is created.
            if ( threadsCount <= 0 )
                throw new ArgumentException($"Invalid threads count {threadsCount}");

            // One provider is shared by all the workers made in this call; for example, a count of
            // 3 gives three workers pulling from the same TaskToOperationsProvider.
            var operationsProvider = new TaskToOperationsProvider(taskProvider, (int)priority);
            for ( int i = 0; i < threadsCount; i++ )
                _providerThreads.Add(new NonResidentOperationsProcessor(threadPriority, operationsProvider, SeparateThreadsIdleTime));
        }

        public bool ChangeOperationSubPriority(string operationKey, SubPriorityEnum newSubPriority)
        {
            // The sub-priority enum is converted to float for the pool.
            return _operationsPool.ChangeSubPriority(operationKey, (float)newSubPriority);
        }

        public void ClearQueue(PriorityEnum priority)
        {
            // Clears only the queue for the given priority.
            _operationsPool.ClearQueue((int)priority);
        }

        public void Stop()
        {
            lock (_sync)
            {
                // A second Stop does nothing, and the saved settings stay for a later Restart.
                if ( IsRunning )
                {
                    _threads.ForEach(thread => thread.Dispose());
                    // Workers are disposed before the pool is cleared.
                    _operationsPool.ClearPool();
                    IsRunning = false;
                }
            }
        }

        public void Restart()
        {
            lock (_sync)
            {
                Stop();
                // Init creates a new pool and a new worker list; the old ones are not reused.
                Init(_settings);
            }
        }

        private void Init(List<TasksManagerSettings> settings)
        {
            lock (_sync)
            {
                _settings = settings ?? GetDefaultSettings();
                _threads = new List<OperationsProcessorBase>();
                InitThreads();
                IsRunning = true;
            }
        }

        private static List<TasksManagerSettings> GetDefaultSettings()
        {
            // Half the logical processors, at least 1: 8 processors give 4, and 1 processor gives
            // 0, which is raised to 1.
            var processors = Math.Max(Environment.ProcessorCount / 2, 1);
            return new List<TasksManagerSettings>
            {
                new TasksManagerSettings
                {
                    // Five entries, one for each priority from Highest to Lowest, each mapped to a
                    // matching thread priority.
                    TaskPriority = PriorityEnum.HighestPriority,
                    ThreadPriority = ThreadPriority.Highest,
                    MaxThreadsCount = 1,
                    ResidentThreadsCount = 1,
                    ThreadIdleTimeout = TimeSpan.FromMinutes(1)
                },
                new TasksManagerSettings
                {
                    TaskPriority = PriorityEnum.HighPriority,
                    ThreadPriority = ThreadPriority.AboveNormal,
                    MaxThreadsCount = processors,
                    ResidentThreadsCount = 1,
                    ThreadIdleTimeout = TimeSpan.FromMinutes(1)
                },
                new TasksManagerSettings
                {
                    TaskPriority = PriorityEnum.NormalPriority,
                    ThreadPriority = ThreadPriority.Normal,
                    MaxThreadsCount = processors,
                    ResidentThreadsCount = processors,
                    ThreadIdleTimeout = TimeSpan.FromSeconds(30)
                },
                new TasksManagerSettings
                {
                    TaskPriority = PriorityEnum.LowPriority,
                    ThreadPriority = ThreadPriority.BelowNormal,
                    MaxThreadsCount = 1,
                    ResidentThreadsCount = 1,
                    ThreadIdleTimeout = TimeSpan.FromSeconds(15)
                },
                new TasksManagerSettings
                {
                    TaskPriority = PriorityEnum.LowestPriority,
                    ThreadPriority = ThreadPriority.Lowest,
                    MaxThreadsCount = 1,
                    ResidentThreadsCount = 1,
                    ThreadIdleTimeout = TimeSpan.FromSeconds(60)
                },
            };
        }

        private void EnqueueOperation(PriorityEnum priority, SubPriorityEnum subPriority, IOperationItem operation)
        {
            // The pool receives only the sub-priority; the priority was set on the operation when
            // it was created.
            _operationsPool.Enqueue(operation, (int)subPriority);
        }

        private void InitThreads()
        {
            // A new pool with one queue per PriorityEnum value is built on every Init.
            _operationsPool = new OperationsPool(EnumHelper<PriorityEnum>.GetValues().Cast<int>());

            foreach ( var threadSettings in _settings )
            {
                // Max with 1 and then Min with 1 make this 1 for any setting value; for example,
                // ResidentThreadsCount 4 gives Max(4,1)=4 and then Min(4,1)=1.
                var residentThreadsCount = Math.Min(Math.Max(threadSettings.ResidentThreadsCount, 1), 1);
                // The rest of MaxThreadsCount becomes non-resident workers, never fewer than zero:
                // a maximum of 4 gives 3, and a maximum of 1 gives 0.
                var idleThreadsCount = Math.Max(threadSettings.MaxThreadsCount - residentThreadsCount, 0);

                for ( int i = 0; i < residentThreadsCount; i++ )
                {
                    // Each worker gets its own provider over the shared pool, reading the queue of
                    // this entry's task priority.
                    var operationsProvider = new PooledOperationsProvider(_operationsPool, (int)threadSettings.TaskPriority);
                    var residentProcessor = new ResidentOperationsProcessor(threadSettings.ThreadPriority, operationsProvider);
                    _threads.Add(residentProcessor);
                }

                for ( int i = 0; i < idleThreadsCount; i++ )
                {
                    var operationsProvider = new PooledOperationsProvider(_operationsPool, (int)threadSettings.TaskPriority);
                    var idleProcessor = new NonResidentOperationsProcessor(threadSettings.ThreadPriority, operationsProvider, threadSettings.ThreadIdleTimeout);
                    _threads.Add(idleProcessor);
                }
            }
        }

        /// <summary>
        /// Lists only the pool workers; workers created for task providers are not included.
        /// </summary>
        public List<int> Ids => _threads.Select(x => x.Id).ToList();
    }
}
