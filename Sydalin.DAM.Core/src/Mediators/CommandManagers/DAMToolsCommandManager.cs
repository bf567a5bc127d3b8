/*
 * Gives each editing tool, plus clipping display, its own command mediator, created along with the
 * manager. A derived class alone can swap one out through the protected setter.
 */
using Common.Infrastructure.Mediators.Abstract;
using Common.Infrastructure.Mediators.Base;

namespace Sydalin.DAM.Core.Mediators.CommandManagers
{
    /// <summary>
    /// The tools commands of the program; the models and views that do the work set
    /// their actions.
    /// </summary>
    public class DAMToolsCommandManager : ToolsCommandManager
    {
        /// <summary>
        /// Property initializers run for each instance, so two managers never share a mediator
        /// object.
        /// </summary>
        public override CommandMediator Brush { get; protected set; } = new CommandMediator();

        public override CommandMediator Crop { get; protected set; } = new CommandMediator();

        public override CommandMediator Move { get; protected set; } = new CommandMediator();

        public override CommandMediator Gradient { get; protected set; } = new CommandMediator();

        public override CommandMediator Radial { get; protected set; } = new CommandMediator();

        public override CommandMediator CloneNStamp { get; protected set; } = new CommandMediator();

        public override CommandMediator Erase { get; protected set; } = new CommandMediator();

        public override CommandMediator Transform { get; protected set; } = new CommandMediator();

        public override CommandMediator ColorPicker { get; protected set; } = new CommandMediator();

        public override CommandMediator ShowHideClipping { get; protected set; } = new CommandMediator();
    }
}
