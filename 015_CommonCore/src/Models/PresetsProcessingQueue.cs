/*
 * Runs preset preview requests on one background thread, started on demand. Requests go into a
 * concurrent queue and wake the thread through a ManualResetEventSlim. On each pass the thread
 * waits up to IdleSpinTimeout; when woken, it drains every preview request and then every pending
 * cleanup. Each request goes to the first slot that has a document and is not busy, and is
 * scheduled through the task manager. Cleanup detaches a slot's document on that document's own
 * queue, or defers the slot while it is busy.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Models.Presets;
using Common.Core.Operations;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Unity;

namespace Common.Core.Models
{
    public class PresetsProcessingQueue : IDisposable
    {
        private ConcurrentQueue<PresetUpdateDTO> _processingQueue;
        private ConcurrentQueue<PresetProcessingData> _cleanDocumentQueue;
        /// <summary>
        /// Replaced as a whole by SetPresetProcessingData. The runner reads the field again for
        /// each request, so a new list applies from the next request on.
        /// </summary>
        private List<PresetProcessingData> _presetProcessingData = new List<PresetProcessingData>();

        /// <summary>
        /// Holds slots that were busy when their cleanup came up. Only the runner thread uses this
        /// list, and it re-queues them at the start of each pass.
        /// </summary>
        private List<PresetProcessingData> _cantCleanProcessingData;

        private readonly ManualResetEventSlim _isWorkAvailable;

        private IPresetProcessingModel _presetProcessingModel;
        private CancellationTokenSource _stopThreadTokenSource;
        private readonly ITaskManager _taskManager;
        private Thread _thread;
        private readonly object _startThreadLock = new object();

        private volatile bool _disposed;
        public bool IsAlive => _thread != null && _thread.IsAlive;

        /// <summary>
        /// Upper bound on each wait. A pass that times out does no work, but it still re-queues
        /// deferred cleanups before waiting again.
        /// </summary>
        public TimeSpan IdleSpinTimeout { get; } = TimeSpan.FromMilliseconds(300);

        /// <summary>
        /// Milliseconds that GeneratePreset sleeps before rescanning when every usable slot is
        /// busy.
        /// </summary>
        private readonly int _waitRendering = 10;

        [InjectionConstructor]
        public PresetsProcessingQueue(ITaskManager taskManager, IPresetProcessingModel presetProcessingModel)
        {
            _taskManager = taskManager.OrThrowIfNull(nameof(taskManager));
            _processingQueue = new ConcurrentQueue<PresetUpdateDTO>();
            _cleanDocumentQueue = new ConcurrentQueue<PresetProcessingData>();
            _isWorkAvailable = new ManualResetEventSlim();
            _cantCleanProcessingData = new List<PresetProcessingData>();
            _presetProcessingModel = presetProcessingModel.OrThrowIfNull(nameof(presetProcessingModel));
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        internal void GetPreviewImage(PresetUpdateDTO updateData)
        {
            try
            {
                Enqueue(_processingQueue, updateData);
            }
            catch (OperationCanceledException)
            { }
        }

        internal void GetPreviewImage(List<PresetUpdateDTO> updateDataList)
        {
            try
            {
                Enqueue(_processingQueue, updateDataList);
            }
            catch (OperationCanceledException)
            { }
        }

        /// <summary>
        /// Does not set the work event, so these entries are handled only the next time the runner
        /// is woken, for instance by a preview request.
        /// </summary>
        public void EnqueueCleanDocuments(List<PresetProcessingData> presetProcessingData)
        {
            for (int i = 0; i < presetProcessingData.Count; i++)
            {
                _cleanDocumentQueue.Enqueue(presetProcessingData[i]);
            }
        }

        private void Enqueue(ConcurrentQueue<PresetUpdateDTO> processingQueue, PresetUpdateDTO updateData)
        {
            processingQueue.Enqueue(updateData);
            OnNewOperationAvailable();
        }

        private void Enqueue(ConcurrentQueue<PresetUpdateDTO> processingQueue, List<PresetUpdateDTO> updateDataList)
        {
            for (int i = 0; i < updateDataList.Count; i++)
            {
                processingQueue.Enqueue(updateDataList[i]);
            }
            OnNewOperationAvailable();
        }

        protected void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
            {
                // Cancelling first and then setting the event lets a runner blocked in Wait return
                // at once and see the cancellation.
                StopAndTerminate();
                WakeUpQueueRunner();
            }

            _disposed = true;
        }

        protected void OnNewOperationAvailable()
        {
            // The lock keeps two concurrent callers from both seeing a dead thread and starting
            // two runners.
            lock (_startThreadLock)
            {
                if (!IsAlive)
                {
                    StartThread();
                }
            }
            WakeUpQueueRunner();
        }

        protected void StartThread()
        {
            // Each start gets a fresh token source, because one already cancelled would end the
            // new loop at once.
            _stopThreadTokenSource = new CancellationTokenSource();
            CreateThread();
        }
        
        private void WakeUpQueueRunner()
        {
            _isWorkAvailable?.Set();
        }

        /// <summary>
        /// Swaps in an empty queue, dropping requests not yet dequeued. The runner's drain loop
        /// reads the field on each TryDequeue, so it moves on to the empty queue.
        /// </summary>
        internal void CleanQueue()
        {
            var processingQueue = _processingQueue;
            Interlocked.CompareExchange(ref _processingQueue, new ConcurrentQueue<PresetUpdateDTO>(), processingQueue);
        }

        internal void SetPresetProcessingData(List<PresetProcessingData> presetProcessingData)
        {           
            var list = _presetProcessingData;
            // Stores a copy, so later edits to the caller's list do not reach the runner. A
            // request already being placed keeps the list it was given.
            Interlocked.CompareExchange(ref _presetProcessingData, new List<PresetProcessingData>(presetProcessingData), list);          
        }

        private void CreateThread()
        {
            _thread = null;
            var thread = new Thread(RunQueue)
            {
                IsBackground = true,
                Priority = ThreadPriority.Normal
            };
            thread.Start();
            _thread = thread;
        }

        private void RunQueue()
        {
            if (_disposed)
                return;

            while (!_stopThreadTokenSource.Token.IsCancellationRequested)
            {
                // Deferred slots are put back before each wait, so they are retried only after the
                // next wake-up.
                _cantCleanProcessingData.ForEach(data => _cleanDocumentQueue.Enqueue(data));
                _cantCleanProcessingData.Clear();
                if (_isWorkAvailable.Wait(IdleSpinTimeout))
                {
                    // Resetting before the drain means a request added during the drain sets the
                    // event again, and the next pass picks it up.
                    _isWorkAvailable.Reset();
                    while (_processingQueue.TryDequeue(out PresetUpdateDTO presetUpdateData))
                    {
                        GeneratePreset(presetUpdateData, _presetProcessingData);
                    }
                    while (_cleanDocumentQueue.TryDequeue(out PresetProcessingData presetProcessingData))
                    {
                        CleanDocuments(presetProcessingData);
                    }
                }
            }
        }

        private void CleanDocuments(PresetProcessingData data)
        {          
            if (!data.IsProcessing)
            {    
                // Runs on the document's own main queue: it stops that document's processing,
                // drops the document and leaves IsProcessing set. GeneratePreset needs both a
                // document and a free slot, so it never picks this slot again. A slot without a
                // document gets nothing enqueued.
                var operation = new PauseOperation<bool>((p) =>
                {
                    data.Document?.ProcessingManager?.StopProcessings();
                    data.Document = null;
                    data.IsProcessing = true;                    
                    return true;
                });
                data.Document?.ProcessingManager?.EnqueueOperationMain(operation);                
            }
            else
            {
                // A busy slot is kept aside, and RunQueue re-queues it on its next pass.
                _cantCleanProcessingData.Add(data);
            }
        }

        private void GeneratePreset(PresetUpdateDTO presetData, List<PresetProcessingData> presetProcessingData)
        {
            // Keeps scanning until a slot takes the request. It gives up when the request's token
            // is cancelled, the list is null, the queue is disposed or the runner is stopping.
            // Example: with two slots that both hold a document and are busy, anySlotCanServe is
            // true, so the loop sleeps 10 ms and scans again.
            bool taskIsScheduled = false;
            while (!taskIsScheduled)
            {
                if (presetData.PreviewSynchronization.PreviewCancellationToken.IsCancellationRequested || presetProcessingData== null
                    || _disposed || _stopThreadTokenSource.Token.IsCancellationRequested)
                    return;

                bool anySlotCanServe = false;

                for (int i = 0; i < presetProcessingData.Count; i++)
                {
                    var data = presetProcessingData[i];
                    var document = data.Document;
                    var layersManager = data.LayersManager;
                    // A slot whose clone is still running (no document, not busy) will free up;
                    // only a cleaned slot (no document, left busy) never will.
                    if (data.Document != null || !data.IsProcessing)
                        anySlotCanServe = true;
                    if (!data.IsProcessing && data.Document != null)
                    {
                        if (_disposed)
                            return;                        
                        // The slot is marked busy on the runner thread before scheduling, so later
                        // scans skip it. The scheduled work receives the document and
                        // layersManager read at the start of this iteration.
                        data.IsProcessing = true;
                        _taskManager.Schedule(async () =>
                        {
                            await PresetProcessingData.GetPreviewAsync(document, layersManager, _presetProcessingModel, presetData, data);
                        }, PriorityEnum.HighestPriority, SubPriorityEnum.NormalPriority);
                        taskIsScheduled = true;
                        break;
                    }
                }

                // If every slot has been cleaned, the request is dropped.
                if (!taskIsScheduled && !anySlotCanServe)
                    return;

                if (!taskIsScheduled)
                    Thread.Sleep(_waitRendering);
            }
        }

        private void StopAndTerminate()
        {
            _stopThreadTokenSource?.Cancel();
        }
    }
}
