using Common.Core.Interfaces;
using Common.Core.Processing;

namespace Common.Core.Operations
{
    /// <summary>
    /// Renders the processing with a setting; its task gives the result, or null when the pass
    /// was aborted.
    /// </summary>
    public class RenderOperation : ProcessingOperationWaitable<IRenderResult>
    {
        private readonly long _operationID;
        private volatile bool _isAborted;

        public RenderSetting RenderSetting { get; }

        public RenderOperation(IOperationIdGenerator idGenerator, RenderSetting renderSetting)
        {
            _operationID = idGenerator.GetId();
            RenderSetting = renderSetting;
        }

        /// <summary>
        /// A newer render replaced this one: it will not run, and its task gives null.
        /// </summary>
        public void Abort()
        {
            _isAborted = true;
        }

        protected override IRenderResult ExecuteOperation(IProcessingExtended processingManager)
        {
            if (_isAborted || processingManager == null)
            {
                return null;
            }

            return processingManager.Render(_operationID, RenderSetting);
        }
    }
}
