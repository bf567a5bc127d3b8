/*
 * An abstract set of preset commands. Two parameterised mediators take an int, one takes a (name,
 * isSaveDcp) tuple, and two plain mediators step the selection; subclasses supply all five.
 */
using Common.Infrastructure.Mediators.Base;

namespace Common.Infrastructure.Mediators.Abstract
{
    public abstract class PresetsCommandManager
    {
        public abstract ParametricCommandMediator<int> SetPreset { get; protected set; }

        public abstract ParametricCommandMediator<int> SelectGroup { get; protected set; }

        public abstract ParametricCommandMediator<(string name, bool isSaveDcp)> CreatePreset { get; protected set; }

        public abstract CommandMediator SelectNext { get; protected set; }

        public abstract CommandMediator SelectPrevious { get; protected set; }
    }
}
