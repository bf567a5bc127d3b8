using Common.Infrastructure.Mediators.Abstract;
using Common.Infrastructure.Mediators.Base;

namespace Sydalin.DAM.Core.Mediators.CommandManagers
{
    /// <summary>
    /// The batch processing commands of the program; the models and views that do the work set
    /// their actions.
    /// </summary>
    public class DAMBatchCommandManager : BatchCommandManager
    {
        public override CommandMediator ShowBatch { get; protected set; } = new CommandMediator();

        public override CommandMediator CloseBatch { get; protected set; } = new CommandMediator();
    }
}
