/*
 * Exposes image rotation and flipping, and three corrections that take a value, as mediators. Each
 * has a protected setter, so a subclass can replace one.
 */
using Common.Infrastructure.Mediators.Abstract;
using Common.Infrastructure.Mediators.Base;

namespace Sydalin.DAM.Core.Mediators.CommandManagers
{
    /// <summary>
    /// The image (rotate, flip) commands of the program; the models and views that do the work set
    /// their actions.
    /// </summary>
    public class DAMImageCommandManager : ImageCommandManager
    {
        public override CommandMediator RotateRight { get; protected set; } = new CommandMediator();

        public override CommandMediator RotateLeft { get; protected set; } = new CommandMediator();

        public override CommandMediator FlipVertical { get; protected set; } = new CommandMediator();

        public override CommandMediator FlipHorizontal { get; protected set; } = new CommandMediator();

        /// <summary>
        /// These three pass a double with each execution, unlike the four parameterless commands
        /// above.
        /// </summary>
        public override ParametricCommandMediator<double> FixLensDistortion { get; protected set; } = new ParametricCommandMediator<double>();

        public override ParametricCommandMediator<double> RemoveChromaticAberration { get; protected set; } = new ParametricCommandMediator<double>();

        public override ParametricCommandMediator<double> Defringe { get; protected set; } = new ParametricCommandMediator<double>();
    }
}
