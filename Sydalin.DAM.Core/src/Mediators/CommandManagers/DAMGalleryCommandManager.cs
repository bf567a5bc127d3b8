/*
 * Exposes the gallery's navigation, selection and adjustment copying commands as mediators. Each
 * one is created with the manager and then returned as the same instance.
 */
using Common.Infrastructure.Mediators.Abstract;
using Common.Infrastructure.Mediators.Base;

namespace Sydalin.DAM.Core.Mediators.CommandManagers
{
    /// <summary>
    /// The gallery navigation and adjustment copy commands of the program; the models and views that do the work set
    /// their actions.
    /// </summary>
    public class DAMGalleryCommandManager : GalleryCommandManager
    {
        /// <summary>
        /// These overrides are get-only, so unlike the other command managers, no subclass can swap
        /// a mediator after construction.
        /// </summary>
        public override CommandMediator SwitchView { get; } = new CommandMediator();

        public override CommandMediator NavigateToSingleImageView { get; } = new CommandMediator();

        public override CommandMediator NavigateToGalleryView { get; } = new CommandMediator();

        /// <summary>
        /// Next through Last move the selection in one direction through the gallery. Every command
        /// here takes no argument, so any step size is left to whoever sets the action.
        /// </summary>
        public override CommandMediator NavigateToNextImage { get; } = new CommandMediator();

        public override CommandMediator NavigateToPreviousImage { get; } = new CommandMediator();

        public override CommandMediator NavigateToUpperImage { get; } = new CommandMediator();

        public override CommandMediator NavigateToLowerImage { get; } = new CommandMediator();

        public override CommandMediator NavigateToFirstInRowImage { get; } = new CommandMediator();

        public override CommandMediator NavigateToLastInRowImage { get; } = new CommandMediator();

        public override CommandMediator NavigateToFirstImage { get; } = new CommandMediator();

        public override CommandMediator NavigateToLastImage { get; } = new CommandMediator();

        public override CommandMediator NavigateToPageUpImage { get; } = new CommandMediator();

        public override CommandMediator NavigateToPageDownImage { get; } = new CommandMediator();

        /// <summary>
        /// The selection commands come as a pair and carry no parameter.
        /// </summary>
        public override CommandMediator SelectAll { get; } = new CommandMediator();

        public override CommandMediator DeselectAll { get; } = new CommandMediator();

        /// <summary>
        /// The four adjustment commands work on images and not on positions in the gallery.
        /// </summary>
        public override CommandMediator CopyAdjustment { get; } = new CommandMediator();

        public override CommandMediator SyncAdjustment { get; } = new CommandMediator();

        public override CommandMediator ResetAdjustment { get; } = new CommandMediator();

        public override CommandMediator PasteAdjustment { get; } = new CommandMediator();
    }
}
