using Common.Core.Interfaces;

namespace Common.Core.Operations
{
    /// <summary>
    /// Drops the processor's cached render results, so the next render starts from scratch.
    /// </summary>
    internal class ClearCacheOperation : ProcessingOperation
    {
        public override void Execute(IProcessingExtended processingManager)
        {
            processingManager?.ClearCache();
        }
    }
}
