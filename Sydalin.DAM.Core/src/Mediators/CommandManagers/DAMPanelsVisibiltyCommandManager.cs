/*
 * Gives each panel-visibility and HSL-visibility command the base class declares its own mediator,
 * created along with the manager, so no property is null once the object exists. Code that sends a
 * command and code that handles it share that one mediator object. The protected setters let only
 * a derived class replace a mediator.
 */
using System.Windows.Media;
using Common.Infrastructure.Mediators.Abstract;
using Common.Infrastructure.Mediators.Base;

namespace Sydalin.DAM.Core.Mediators.CommandManagers
{
    /// <summary>
    /// The panels visibility commands of the program; the models and views that do the work set
    /// their actions.
    /// </summary>
    public class DAMPanelsVisibiltyCommandManager : PanelsVisibiltyCommandManager
    {
        /// <summary>
        /// PanelsVisibilityChange is a separate object from the per-panel mediators below, and
        /// nothing here ties them together. Invoking it reaches the others only if the actions
        /// attached to it do so.
        /// </summary>
        public override CommandMediator PanelsVisibilityChange { get; protected set; } = new CommandMediator();

        public override CommandMediator PresetsPanelVisibilityChange { get; protected set; } = new CommandMediator();

        public override CommandMediator RightPanelVisibilityChange { get; protected set; } = new CommandMediator();

        public override CommandMediator LeftPanelVisibilityChange { get; protected set; } = new CommandMediator();

        public override CommandMediator ImageAttributesPanelVisibilityChange { get; protected set; } = new CommandMediator();

        public override CommandMediator InfoPanelVisibilityChange { get; protected set; } = new CommandMediator();

        public override CommandMediator EditPanelVisibilityChange { get; protected set; } = new CommandMediator();

        public override CommandMediator LibraryPanelVisibilityChange { get; protected set; } = new CommandMediator();

        public override CommandMediator FiltersPanelVisibilityChange { get; protected set; } = new CommandMediator();

        public override CommandMediator LayersPanelVisibilityChange { get; protected set; } = new CommandMediator();

        public override CommandMediator HistoharmPanelVisibilityChange { get; protected set; } = new CommandMediator();

        public override CommandMediator ImageInfoVisibilityChange { get; protected set; } = new CommandMediator();

        /// <summary>
        /// Hue, saturation and luminance each get their own mediator, so each channel's visibility
        /// can be handled by a separate action.
        /// </summary>
        public override CommandMediator HSLSetHueVisible { get; protected set; } = new CommandMediator();

        public override CommandMediator HSLSetSaturationVisible { get; protected set; } = new CommandMediator();

        public override CommandMediator HSLSetLuminanceVisible { get; protected set; } = new CommandMediator();

        /// <summary>
        /// This is the only mediator in this class that carries a value: the SolidColorBrush is
        /// passed along with the command, while every other mediator here takes none.
        /// </summary>
        public override ParametricCommandMediator<SolidColorBrush> ChangeBackground { get; protected set; } = new ParametricCommandMediator<SolidColorBrush>();
    }
}
