/*
 * Lets a mode load its control settings into the brush view and reset them.
 */
namespace Common.Core.Interfaces.ImageView
{
    public interface IBrushViewModel
    {
        void LoadControlSettings(IControlSettings controlSettings);

        void ResetControlSettings();
    }
}
