/*
 * An abstract pair of command mediators for showing and closing a batch; subclasses supply both.
 */
using Common.Infrastructure.Mediators.Base;

namespace Common.Infrastructure.Mediators.Abstract
{
    public abstract class BatchCommandManager
    {
        public abstract CommandMediator ShowBatch { get; protected set; }

        public abstract CommandMediator CloseBatch { get; protected set; }
    }
}
