/*
 * Turns mask commands on a layer into operations on the zoom processing queue. For each command
 * except copy, it also queues a zoom render and then a pause operation on the same zoom queue.
 * That operation passes copies of the zoom processor to the fit-to-screen, main and low pipelines
 * and renders fit-to-screen. Because the mask operation, the render and the processor copy share
 * the zoom queue, the copies are taken after the mask change has been applied. ShowMask publishes
 * an event and does not touch the queues.
 */
using Common.Infrastructure.Logics;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Core.Operations.Mask;
using Common.Core.Processing;
using Common.Core.Processing.RenderSettings;
using Prism.Events;
using System.Threading.Tasks;
using Common.Core.Operations;

namespace Common.Core.Managers
{
    public class MaskManager
    {
        private readonly IEventAggregator _eventAggregator;

        private readonly IProcessingManager _processingManager;
        private readonly IImageStorage _imageStorage;
        /// <summary>
        /// Builds render settings for the zoom and fit-to-screen views from the current image
        /// state.
        /// </summary>
        private MaskSettingsHelper _maskSettingsHelper;

        public MaskManager(IProcessingManager processingManager, IImageStorage imageStorage)
        {
            // The aggregator comes from the shared event container, not from the constructor
            // arguments.
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            _processingManager = processingManager;
            _imageStorage = imageStorage;

            Init();
        }

        public void ClearMask(uint idLayer)
        {
            Enqueue(new ClearMaskOperation(idLayer), true);
        }

        public void InvertMask(uint idLayer)
        {
            Enqueue(new InvertMaskOperation(idLayer), true);
        }

        public void FillMask(uint idLayer)
        {
            Enqueue(new FillMaskOperation(idLayer), true);
        }

        public void CopyMask(uint idLayer)
        {
            // Copying does not change the mask, so no render or processor copy is queued.
            Enqueue(new CopyMaskOperation(idLayer), false);
        }

        public void PasteMask(uint idLayer)
        {
            Enqueue(new PasteMaskOperation(idLayer), true);
        }

        public void ShowMask(bool isShow)
        {
            _eventAggregator.GetEvent<ShowMask>().Publish(isShow);
        }

        public void RemoveMask(uint idLayer)
        {
            Enqueue(new RemoveMaskOperation(idLayer), true);
        }

        private void Init()
        {
            _maskSettingsHelper = new MaskSettingsHelper();
        }

        private void Enqueue(ProcessingOperation operation, bool isRender)
        {
            // The returned task is discarded; ordering comes from the queue, not from awaiting.
            _processingManager.EnqueueOperationZoomAsync(operation);
            if (isRender)
            {
                _ = _processingManager.AddRenderOperationZoomAsync(_maskSettingsHelper.CreateRenderSettingForZoom(_imageStorage.ImageState), false);
                // This is queued after the mask operation and the render request, so the processor
                // it copies already holds the change.
                _ = CopyProcessorFromZoomToFitToScreenAsync();
            }
        }

        private Task CopyProcessorFromZoomToFitToScreenAsync()
        {
            // The pause operation runs CopyProcessorAndRender with the zoom pipeline's processing
            // when it reaches the front of the zoom queue.
            PauseOperation<bool> copyProcessingOperation = new PauseOperation<bool>(CopyProcessorAndRender);
            return _processingManager.EnqueueOperationZoomAsync(copyProcessingOperation);
        }

        private bool CopyProcessorAndRender(IProcessingExtended processingZoom)
        {
            SetMiplProcessorOperation addCloneProcessorOperation;

            // CopyMiplImageProcessor is called once for each target pipeline, so each
            // SetMiplProcessorOperation gets its own result.
            addCloneProcessorOperation = new SetMiplProcessorOperation(processingZoom.CopyMiplImageProcessor());
            _ = _processingManager.EnqueueOperationFitToScreenAsync(addCloneProcessorOperation);

            addCloneProcessorOperation = new SetMiplProcessorOperation(processingZoom.CopyMiplImageProcessor());
            _ = _processingManager.EnqueueOperationMainAsync(addCloneProcessorOperation);

            addCloneProcessorOperation = new SetMiplProcessorOperation(processingZoom.CopyMiplImageProcessor());
            _ = _processingManager.EnqueueOperationLowAsync(addCloneProcessorOperation);

            RenderSetting renderSettings = _maskSettingsHelper.CreateRenderSettingForFitToScreen(_imageStorage.ImageState);
            // Queued after the processor operation on the fit-to-screen queue, so the render uses
            // the new processor.
            _ = _processingManager.AddRenderOperationFitToScreenAsync(renderSettings);

            // The result is the pause operation's value; nothing in this class reads it.
            return true;
        }
    }
}
