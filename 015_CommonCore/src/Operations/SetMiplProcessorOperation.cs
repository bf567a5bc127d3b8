/*
 * Installs a MiplImageProcessor on the manager and returns true. A null processor is rejected in
 * the constructor.
 */
using System;
using Common.Core.Interfaces;

namespace Common.Core.Operations
{
    public class SetMiplProcessorOperation : ProcessingOperationWaitable<bool>
    {
        private MiplWrapper.MiplImageProcessor Processor { get; set; }

        public SetMiplProcessorOperation(MiplWrapper.MiplImageProcessor processor)
        {
            // Passing null throws NullReferenceException at construction, before the operation can
            // be queued.
            Processor = processor ?? throw new NullReferenceException();
        }

        protected override bool ExecuteOperation(IProcessingExtended processingManager)
        {
            processingManager.SetMiplProcessor(Processor);
            return true;
        }
    }
}
