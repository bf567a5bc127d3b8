/*
 * Base type for operations queued against an IProcessingExtended manager.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations
{
    public abstract class ProcessingOperation : Operation<IProcessingExtended>
    {
    }
}
