using Common.Infrastructure.Mediators.Abstract;
using Common.Infrastructure.Mediators.Base;

namespace Sydalin.DAM.Core.Mediators
{
    /// <summary>
    /// Undo and redo of the program, for the edited image and for the catalog alike.
    /// </summary>
    public class DAMHistoryCommandManager : HistoryCommandManager
    {
        public override CommandMediator Undo { get; protected set; } = new CommandMediator();

        public override CommandMediator Redo { get; protected set; } = new CommandMediator();

        public override ParametricCommandMediator<string> HistoryStep { get; protected set; } = new ParametricCommandMediator<string>();
    }
}
