using System.Threading;
using Common.Core.Tasks.OperationItems;

namespace Common.Core.Tasks.Processors
{
    /// <summary>
    /// Represents resident operation provider.
    /// This provider is used if resident thread are needed.
    /// Resident thread works all the time while Tasks Manager lives
    /// </summary>
    public class ResidentOperationsProcessor : OperationsProcessorBase
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="threadPriority">
        /// Thread priority. The priority is used to create thread.
        /// </param>
        /// <param name="operationProvider">
        /// Provides access to queue or something that storing operations.
        /// </param>
        public ResidentOperationsProcessor(
            ThreadPriority threadPriority,
            IOperationItemProvider operationProvider)
            : base(threadPriority, operationProvider)
        {
            // The thread starts here and stops only on StopAndTerminate or Dispose; this class has
            // no idle timer.
            StartThread();
        }

        #endregion
    }
}
