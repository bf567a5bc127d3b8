/*
 * Exposes the mask commands as parameterless mediators created with the manager. A subclass may
 * replace any of them through the protected setters.
 */
using Common.Infrastructure.Mediators.Abstract;
using Common.Infrastructure.Mediators.Base;

namespace Sydalin.DAM.Core.Mediators.CommandManagers
{
    /// <summary>
    /// The mask commands of the program; the models and views that do the work set
    /// their actions.
    /// </summary>
    public class DAMMaskCommandManager : MaskCommandManager
    {
        public override CommandMediator ClearMask { get; protected set; } = new CommandMediator();

        public override CommandMediator InvertMask { get; protected set; } = new CommandMediator();

        public override CommandMediator FillMask { get; protected set; } = new CommandMediator();

        public override CommandMediator CopyMask { get; protected set; } = new CommandMediator();

        public override CommandMediator PasteMask { get; protected set; } = new CommandMediator();

        public override CommandMediator ShowMask { get; protected set; } = new CommandMediator();

        /// <summary>
        /// Show and Hide set the mask's visibility directly, while SwitchMaskVisibility flips it.
        /// </summary>
        public override CommandMediator HideMask { get; protected set; } = new CommandMediator();

        public override CommandMediator SwitchMaskVisibility { get; protected set; } = new CommandMediator();
    }
}
