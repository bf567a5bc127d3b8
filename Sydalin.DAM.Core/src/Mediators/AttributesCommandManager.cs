using Common.Infrastructure.Mediators.Base;
using Sydalin.DAM.Infrastructure.Enums;

namespace Sydalin.DAM.Core.Mediators
{
    /// <summary>
    /// The commands that mark the selected images: rating, colour label, flag, trash.
    /// </summary>
    public class AttributesCommandManager
    {
        /// <summary>
        /// One star more, or one star less.
        /// </summary>
        public CommandMediator IncreaseCommand { get; } = new CommandMediator();

        public CommandMediator DecreaseCommand { get; } = new CommandMediator();

        /// <summary>
        /// The rating from 0 (unrated) to 5.
        /// </summary>
        public ParametricCommandMediator<int> SetRating { get; } = new ParametricCommandMediator<int>();

        public ParametricCommandMediator<ImageColorType> SetColor { get; } = new ParametricCommandMediator<ImageColorType>();

        public ParametricCommandMediator<ImageFlagType> SetFlag { get; } = new ParametricCommandMediator<ImageFlagType>();

        /// <summary>
        /// Rejects the images, or in an album takes them out of it.
        /// </summary>
        public CommandMediator RejectOrSubtractCommand { get; } = new CommandMediator();

        public CommandMediator MoveToTrash { get; } = new CommandMediator();

        public CommandMediator ShowInExplorer { get; } = new CommandMediator();
    }
}
