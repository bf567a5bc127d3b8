using Common.Infrastructure.Mediators.Abstract;
using Common.Infrastructure.Mediators.Base;

namespace Sydalin.DAM.Core.Mediators.CommandManagers
{
    /// <summary>
    /// The image view (zoom, compare, full screen) commands of the program; the models and views that do the work set
    /// their actions.
    /// </summary>
    public class DAMContentCommandManager : ContentCommandManager
    {
        public override CommandMediator Compare { get; protected set; } = new CommandMediator();

        public override CommandMediator QuickCompare { get; protected set; } = new CommandMediator();

        public override CommandMediator ZoomIn { get; protected set; } = new CommandMediator();

        public override CommandMediator ZoomOut { get; protected set; } = new CommandMediator();

        public override CommandMediator FullScreen { get; protected set; } = new CommandMediator();

        public override CommandMediator FitToScreen { get; protected set; } = new CommandMediator();

        public override CommandMediator Zoom100 { get; protected set; } = new CommandMediator();

        public override CommandMediator ChangeZoomMode { get; protected set; } = new CommandMediator();
    }
}
