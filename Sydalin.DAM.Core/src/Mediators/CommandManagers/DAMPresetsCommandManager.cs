using Common.Infrastructure.Mediators.Abstract;
using Common.Infrastructure.Mediators.Base;

namespace Sydalin.DAM.Core.Mediators.CommandManagers
{
    /// <summary>
    /// The looks commands of the program; the models and views that do the work set
    /// their actions.
    /// </summary>
    public class DAMPresetsCommandManager : PresetsCommandManager
    {
        public override ParametricCommandMediator<int> SetPreset { get; protected set; } = new ParametricCommandMediator<int>();

        public override ParametricCommandMediator<int> SelectGroup { get; protected set; } = new ParametricCommandMediator<int>();

        public override ParametricCommandMediator<(string name, bool isSaveDcp)> CreatePreset { get; protected set; } = new ParametricCommandMediator<(string name, bool isSaveDcp)>();

        public override CommandMediator SelectNext { get; protected set; } = new CommandMediator();

        public override CommandMediator SelectPrevious { get; protected set; } = new CommandMediator();
    }
}
