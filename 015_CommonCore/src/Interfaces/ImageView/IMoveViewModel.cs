/*
 * Lets a mode load its control settings into the move view and reset them.
 */
namespace Common.Core.Interfaces.ImageView
{
    public interface IMoveViewModel
    {
        void LoadControlSettings(IControlSettings controlSettings);

        void ResetControlSettings();
    }
}
