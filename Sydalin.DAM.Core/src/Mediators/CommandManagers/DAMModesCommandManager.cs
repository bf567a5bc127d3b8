/*
 * Exposes the editing modes' commands as mediators created with the manager. There are brush size,
 * softness and opacity steps, mode switches, and one finishing command per mode. Every member
 * takes no parameter except CropRotate, which carries a double.
 */
using Common.Infrastructure.Mediators.Abstract;
using Common.Infrastructure.Mediators.Base;

namespace Sydalin.DAM.Core.Mediators.CommandManagers
{
    /// <summary>
    /// The editing modes commands of the program; the models and views that do the work set
    /// their actions.
    /// </summary>
    public class DAMModesCommandManager : ModesCommandManager
    {
        /// <summary>
        /// Size, softness and opacity come as Decrease and Increase pairs. Names without a suffix
        /// are the plain pairs; the DnB, Erase and CnS pairs are kept apart from them.
        /// </summary>
        public override CommandMediator DecreaseBrushSize { get; protected set; } = new CommandMediator();

        public override CommandMediator IncreaseBrushSize { get; protected set; } = new CommandMediator();

        public override CommandMediator DecreaseBrushSizeDnB { get; protected set; } = new CommandMediator();

        public override CommandMediator IncreaseBrushSizeDnB { get; protected set; } = new CommandMediator();

        public override CommandMediator DecreaseBrushSoftness { get; protected set; } = new CommandMediator();

        public override CommandMediator IncreaseBrushSoftness { get; protected set; } = new CommandMediator();

        public override CommandMediator DecreaseBrushOpacity { get; protected set; } = new CommandMediator();

        public override CommandMediator IncreaseBrushOpacity { get; protected set; } = new CommandMediator();

        /// <summary>
        /// These two switch a mode's behaviour rather than stepping a value.
        /// </summary>
        public override CommandMediator ChangeBrushMode { get; protected set; } = new CommandMediator();

        public override CommandMediator ChangeEraseMode { get; protected set; } = new CommandMediator();

        /// <summary>
        /// Each Done command ends one mode: crop, transform, clone stamp, erase, brush, radial,
        /// gradient, dodge and burn, and move.
        /// </summary>
        public override CommandMediator CropDone { get; protected set; } = new CommandMediator();

        public override CommandMediator TransformDone { get; protected set; } = new CommandMediator();

        public override CommandMediator CloneStampDone { get; protected set; } = new CommandMediator();

        public override CommandMediator EraseDone { get; protected set; } = new CommandMediator();

        public override CommandMediator BrushDone { get; protected set; } = new CommandMediator();

        public override CommandMediator RadialDone { get; protected set; } = new CommandMediator();

        public override CommandMediator GradientDone { get; protected set; } = new CommandMediator();

        public override CommandMediator DodgeAndBurnDone { get; protected set; } = new CommandMediator();

        public override CommandMediator MoveDone { get; protected set; } = new CommandMediator();

        /// <summary>
        /// The Erase and CnS pairs are declared after the Done group, apart from the other brush
        /// steps.
        /// </summary>
        public override CommandMediator DecreaseBrushSizeErase { get; protected set; } = new CommandMediator();

        public override CommandMediator IncreaseBrushSizeErase { get; protected set; } = new CommandMediator();

        public override CommandMediator DecreaseBrushSizeCnS { get; protected set; } = new CommandMediator();

        public override CommandMediator IncreaseBrushSizeCnS { get; protected set; } = new CommandMediator();

        public override CommandMediator DecreaseBrushSoftnessCnS { get; protected set; } = new CommandMediator();

        public override CommandMediator IncreaseBrushSoftnessCnS { get; protected set; } = new CommandMediator();

        /// <summary>
        /// The only parametric command here, so the rotation amount arrives with each execution.
        /// </summary>
        public override ParametricCommandMediator<double> CropRotate { get; protected set; } = new ParametricCommandMediator<double>();

        /// <summary>
        /// A parameterless reset of the crop control, kept separate from CropRotate.
        /// </summary>
        public override CommandMediator ResetCropControl { get; protected set; } = new CommandMediator();

        /// <summary>
        /// A mode switch for dodge and burn that takes no parameter, like ChangeBrushMode and
        /// ChangeEraseMode.
        /// </summary>
        public override CommandMediator ChangeDodgeBurnBrushMode { get; protected set; } = new CommandMediator();
    }
}
