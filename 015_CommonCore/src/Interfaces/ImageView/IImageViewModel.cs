using Common.Core.DataModels;

namespace Common.Core.Interfaces.ImageView
{
    /// <summary>
    /// The shared image view as the modes drive it.
    /// </summary>
    public interface IImageViewModel
    {
        bool IsMaskVisible { get; set; }

        bool IsFillEmptyMask { get; set; }

        ImageVary PartImageZoom { get; set; }

        void LoadControlSettings(IControlSettings controlSettings);

        void ResetControlSettings();
    }
}
