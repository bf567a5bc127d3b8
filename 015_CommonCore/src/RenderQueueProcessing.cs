/*
 * Queues operations for an IProcessingExtended manager and runs them in batches on a loop. Each
 * Enqueue adds to the shared Operations list under QueueLock, then sets OperationQueued. RunQueue
 * waits for that signal, resets it and drains the list through ExecuteOperations. Within one
 * batch, a later render operation with an abortable, equal RenderSetting replaces and aborts the
 * earlier one. The loop ends only after a signalled pass finds CleanProcessing set and no
 * operations left, then QueueStopped fires.
 */
using Common.Core.Interfaces;
using Common.Core.Operations;
using Common.Core.Processing;
using Common.Infrastructure.Logics.Loggers;
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;

namespace Common.Core
{
  public class RenderQueueProcessing : QueueProcessing<IProcessingExtended>
  {
    internal event Action QueueStopped;
    internal event Action<Exception> OperationFailed;
    private readonly TimeSpan _idleTimeout = TimeSpan.FromMilliseconds(300);

    public RenderQueueProcessing(IProcessingExtended processingManager) : base(processingManager)
    {
    }

    public override void Enqueue(Operation<IProcessingExtended> operation)
    {
      // Once CleanProcessing is set, new work is dropped without notice, as is a null operation.
      if (CleanProcessing || operation == null)
      {
        return;
      }

      lock (QueueLock)
      {
        Operations.Add(operation);
      }

      OperationQueued.Set();
    }

    public Task<T> Enqueue<T>(ProcessingOperationWaitable<T> operation)
    {
      // A rejected waitable is cancelled and its own Task returned; a null one gets a completed
      // task holding default(T).
      if (CleanProcessing || operation == null)
      {
        operation?.Cancel();
        return operation?.Task ?? Task.FromResult(default(T));
      }

      lock (QueueLock)
      {
        Operations.Add(operation);
      }

      OperationQueued.Set();
      return operation.Task;
    }

    public override void Enqueue(IEnumerable<Operation<IProcessingExtended>> operations)
    {
      if (CleanProcessing || operations == null)
      {
        return;
      }

      lock (QueueLock)
      {
        // Null items are skipped, but the signal is still set even if nothing was added.
        foreach (var item in operations)
        {
          if (item == null)
          {
            continue;
          }

          Operations.Add(item);
        }
      }

      OperationQueued.Set();
    }

    protected override void RunQueue()
    {
      while (true)
      {
        // A timeout returns false and just loops again, so the 300 ms idle wait never stops the
        // loop by itself.
        switch (OperationQueued.Wait(_idleTimeout))
        {
          case true:
            // Reset happens before executing, so an Enqueue during execution sets the signal again
            // and triggers another pass.
            OperationQueued.Reset();

            ExecuteOperations();

            // This break leaves only the switch; the break after it leaves the while loop.
            if (CleanProcessing && OperationsCount == 0)
            {
              break;
            }

            continue;
          default:
            continue;
        }

        break;
      }

      QueueStopped?.Invoke();
    }

    /// <summary>
    /// Snapshots and clears the queue under the lock, then executes outside it. The attribute lets
    /// the catch blocks receive corrupted-state exceptions under .NET Framework.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected override void ExecuteOperations()
    {
      try
      {
        var operationsList = new List<Operation<IProcessingExtended>>();
        var dictRenders = new Dictionary<RenderSetting, RenderOperation>();

        lock (QueueLock)
        {
          foreach (var operation in Operations)
          {
            // Example: the batch [R1(s), X, R2(s)] with s abortable becomes [X, R2], and R1 is
            // aborted. If s is not abortable, both stay and R1 remains the entry that a later R3
            // is compared to. Under CleanProcessing, render operations are added without this
            // check.
            if (operation is RenderOperation renderOperation && !CleanProcessing)
            {
              var setting = renderOperation.RenderSetting;
              if (!dictRenders.ContainsKey(setting))
              {
                dictRenders.Add(setting, renderOperation);
              }
              else
              {
                var prevRenderOperation = dictRenders[setting];
                var prevRenderSetting = prevRenderOperation.RenderSetting;

                if (prevRenderSetting.GetIsRenderAbortable())
                {
                  operationsList.Remove(prevRenderOperation);
                  dictRenders[setting] = renderOperation;
                  prevRenderOperation.Abort();
                }
              }
            }

            operationsList.Add(operation);
          }

          Operations.Clear();
        }

        foreach (var operation in operationsList)
        {
          // Each operation has its own try, so a failure is logged and reported and the rest still
          // run; cancellation is swallowed without logging.
          try
          {
            operation.Execute(ProcessingManager);
          }
          catch (OperationCanceledException)
          {
          }
          catch (Exception ex)
          {
            Log.Warning(ex);
            OperationFailed?.Invoke(ex);
          }
        }
      }
      catch (OperationCanceledException)
      {
      }
      catch (Exception ex)
      {
        Log.Warning(ex);
        OperationFailed?.Invoke(ex);
      }
    }
  }
}
