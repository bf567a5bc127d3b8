/*
 * Tests the lower-level queueing pieces directly: a one-thread task manager's ordering by
 * sub-priority, a pooled provider's availability event, undo and redo after one target's steps are
 * removed, and a processing queue's order, stop behaviour and recovery from a throwing operation.
 * Several tests hold the single worker on a gate so that later work piles up before any of it
 * runs, which makes the order depend on priority rather than on timing. The nested Box, Memento
 * and SetValue types give the operation manager a minimal revertible operation on an integer.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common.Core.Interfaces;
using Common.Core.Managers;
using Common.Core.Operations;
using Common.Core.Processing;
using Common.Core.Tasks;
using Common.Core.Tasks.OperationItems;
using Common.Infrastructure.Enums;
using Xunit;

namespace Sydalin4.Tests.Core
{
    public class QueueTests
    {
        [Fact]
        public void TaskManagerRunsWorkBySubPriorityAndAnIdCanBeMovedUp()
        {
            // At most one thread, kept resident, so only one scheduled item runs at a time.
            var settings = new TasksManagerSettings { TaskPriority = PriorityEnum.NormalPriority, ThreadPriority = ThreadPriority.Normal, MaxThreadsCount = 1, ResidentThreadsCount = 1, ThreadIdleTimeout = TimeSpan.FromMinutes(1) };
            var taskManager = new TaskManager(new List<TasksManagerSettings> { settings });
            var started = new ManualResetEventSlim();
            var gate = new ManualResetEventSlim();
            var order = new ConcurrentQueue<string>();
            taskManager.Schedule(() => { started.Set(); gate.Wait(); }, PriorityEnum.NormalPriority, SubPriorityEnum.HighPriority);
            // Waiting for the blocker to start ensures the worker is busy before the next three
            // are queued.
            Assert.True(started.Wait(5000));

            var tasks = new[]
            {
                taskManager.ScheduleAsync(() => order.Enqueue("normal"), PriorityEnum.NormalPriority, SubPriorityEnum.NormalPriority),
                taskManager.ScheduleAsync("late", () => order.Enqueue("late"), PriorityEnum.NormalPriority, SubPriorityEnum.LowPriority),
                taskManager.ScheduleAsync(() => order.Enqueue("high"), PriorityEnum.NormalPriority, SubPriorityEnum.HighPriority),
            };
            // Raising "late" to high puts it ahead of "high", which was queued at that level
            // first, as the expected order shows.
            Assert.True(taskManager.ChangeOperationSubPriority("late", SubPriorityEnum.HighPriority));
            // The throwing work queues behind the others; its failure comes back through the task,
            // and Wait wraps it in an AggregateException.
            var failing = taskManager.ScheduleAsync<int>(() => throw new InvalidOperationException());
            gate.Set();

            Assert.True(Task.WaitAll(tasks, 5000));
            Assert.Equal(new[] { "late", "high", "normal" }, order);
            Assert.Throws<AggregateException>(() => failing.Wait(5000));
            Assert.Equal(7, taskManager.ScheduleAsync(() => 7).Result);
            taskManager.Stop();
        }

        [Fact]
        public void ProviderThatLostItsLastHandlerIsNoLongerCalled()
        {
            var pool = new OperationsPool(new[] { (int)PriorityEnum.NormalPriority });
            var provider = new PooledOperationsProvider(pool, (int)PriorityEnum.NormalPriority);
            var calls = 0;
            Action handler = () => calls++;
            // The handler fires for the first enqueue only; once it is removed, the second enqueue
            // raises nothing.
            provider.NextItemAvailable += handler;
            pool.Enqueue(OperationFactory.Create(() => { }, (int)PriorityEnum.NormalPriority), 0);
            provider.NextItemAvailable -= handler;
            pool.Enqueue(OperationFactory.Create(() => { }, (int)PriorityEnum.NormalPriority), 0);

            Assert.Equal(1, calls);
            // Both items can still be taken even though the second one raised no event.
            Assert.True(provider.TryGetNext(out _));
            Assert.True(provider.TryGetNext(out _));
            Assert.True(provider.IsEmpty);
        }

        [Fact]
        public void UndoRedoKeepTheirOrderWhenAnObjectIsRemoved()
        {
            var manager = new OperationManager(null);
            var a = new Box();
            var b = new Box();
            // Steps run in the order a:1, a:2, b:1, a:3, leaving a at 3 and b at 1.
            foreach (var (box, value) in new[] { (a, 1), (a, 2), (b, 1), (a, 3) })
            {
                manager.ExecuteAsync(new SetValue(box, value)).Wait();
            }

            manager.Undo();
            Assert.Equal(2, a.Value);
            // Removing b drops its step, so the next undo passes over b:1 and reverts a:2, taking
            // a from 2 back to 1 while b keeps 1.
            manager.Remove(b);
            manager.Undo();
            Assert.Equal(1, a.Value);
            Assert.Equal(1, b.Value);
            // Redo replays a:2 and then a:3, after which nothing is left to redo.
            manager.Redo();
            Assert.Equal(2, a.Value);
            manager.Redo();
            Assert.Equal(3, a.Value);
            Assert.False(manager.CanRedo());

            // A cancelled undo leaves the step where it was.
            a.IsCancelling = true;
            // With IsCancelling set, SetValue returns a cancelled task, so a stays at 3 and the
            // undone step is not moved to the redo side.
            manager.Undo();
            Assert.Equal(3, a.Value);
            Assert.False(manager.CanRedo());
        }

        [Fact]
        public void ProcessingRunsItsQueueInOrderAndRefusesWorkOnceStopped()
        {
            // The instance is not kept; it is built before the shared app settings are read below.
            new CoreDocument();
            var processing = new Processing(ProcessingTypeEnum.Main, Common.Core.Containers.AppStorages.AppSettings.ProcessingSettings);
            var order = new ConcurrentQueue<int>();
            var tasks = Enumerable.Range(1, 5).Select(i => processing.EnqueueOperationAsync(new PauseOperation<int>(_ => { order.Enqueue(i); return i; }))).ToArray();

            Assert.True(Task.WaitAll(tasks, 5000));
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, order);
            processing.StopProcessing();
            var refused = processing.EnqueueOperationAsync(new PauseOperation<int>(_ => 6));
            // After StopProcessing the new work is either cancelled or still unfinished after half
            // a second.
            Assert.True(refused.IsCanceled || !refused.Wait(500));
        }

        [Fact]
        public void AnOperationThatThrowsDoesNotDropTheOnesQueuedBehindIt()
        {
            new CoreDocument();
            var processing = new Processing(ProcessingTypeEnum.Main, Common.Core.Containers.AppStorages.AppSettings.ProcessingSettings);
            var started = new ManualResetEventSlim();
            var gate = new ManualResetEventSlim();
            processing.EnqueueOperationAsync(new PauseOperation<int>(_ => { started.Set(); gate.Wait(); return 0; }));
            // The first operation holds the queue on the gate, so the next two wait together.
            Assert.True(started.Wait(5000));
            // Both are drained together in the next batch, the failing one first.
            processing.EnqueueOperation(new ThrowingOperation());
            var behind = processing.EnqueueOperationAsync(new PauseOperation<int>(_ => 7));
            gate.Set();

            // Getting 7 back shows the throw did not drop the operation queued after it.
            Assert.True(behind.Wait(5000));
            Assert.Equal(7, behind.Result);
            processing.StopProcessing();
        }

        private class ThrowingOperation : ProcessingOperation
        {
            public override void Execute(IProcessingExtended processingManager) => throw new InvalidOperationException();
        }

        /// <summary>
        /// The target of SetValue; IsCancelling makes its next execution return a cancelled task
        /// instead of writing Value.
        /// </summary>
        private class Box : IStatefullObject
        {
            public int Value { get; set; }

            public bool IsCancelling { get; set; }
        }

        private class Memento : IMemento
        {
            private readonly object _data;

            public Memento(object data) => _data = data;

            /// <summary>
            /// Unboxes the stored object as T, which throws InvalidCastException if T is not its
            /// exact type.
            /// </summary>
            public T GetData<T>() => (T)_data;
        }

        /// <summary>
        /// Executing writes _value into the box and returns a memento of the value it replaced;
        /// SetState loads such a value into _value, so the next execution writes the old value
        /// back.
        /// </summary>
        private class SetValue : IRevertibleOperation<int, object>
        {
            private readonly Box _box;
            private int _value;

            public SetValue(Box box, int value)
            {
                _box = box;
                _value = value;
            }

            public object GetTarget() => _box;

            public void SetState(IMemento state) => _value = state.GetData<int>();

            public Task<IRevertibleOperationResult> ExecuteAsync()
            {
                if (_box.IsCancelling)
                {
                    return Task.FromCanceled<IRevertibleOperationResult>(new CancellationToken(true));
                }

                var previous = _box.Value;
                _box.Value = _value;
                return Task.FromResult<IRevertibleOperationResult>(new RevertibleOperationResult(this, new Memento(previous)));
            }
        }
    }
}
