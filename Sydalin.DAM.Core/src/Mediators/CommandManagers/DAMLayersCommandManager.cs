using Common.Infrastructure.Mediators.Abstract;
using Common.Infrastructure.Mediators.Base;

namespace Sydalin.DAM.Core.Mediators.CommandManagers
{
    /// <summary>
    /// The layers commands of the program; the models and views that do the work set
    /// their actions.
    /// </summary>
    public class DAMLayersCommandManager : LayersCommandManager
    {
        public override CommandMediator Add { get; protected set; } = new CommandMediator();

        public override CommandMediator AddImage { get; protected set; } = new CommandMediator();

        public override CommandMediator AddStamped { get; protected set; } = new CommandMediator();

        public override CommandMediator MergeVisible { get; protected set; } = new CommandMediator();

        public override CommandMediator MergeAll { get; protected set; } = new CommandMediator();
    }
}
