using Common.Infrastructure.Enums;

namespace Common.Infrastructure.DataModels
{
    /// <summary>
    /// A crop ratio mode with the width and height of a custom ratio.
    /// </summary>
    public struct CropMode
    {
        public CropMode(CropModeEnum mode, double customModeWidth, double customModeHeight)
        {
            Mode = mode;
            CustomModeWidth = customModeWidth;
            CustomModeHeight = customModeHeight;
        }

        public CropModeEnum Mode { get; }

        public double CustomModeWidth { get; }

        public double CustomModeHeight { get; }
    }
}
