/*
 * Lets a mode load and reset its control settings for the zoom view, plus SetCurrentValues.
 */
namespace Common.Core.Interfaces.ImageView
{
    public interface IZoomImageViewModel
    {
        void LoadControlSettings(IControlSettings controlSettings);

        void ResetControlSettings();

        void SetCurrentValues();
    }
}
