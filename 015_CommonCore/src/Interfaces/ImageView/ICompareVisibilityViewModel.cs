/*
 * Lets a mode load its control settings into the compare view and reset them.
 */
namespace Common.Core.Interfaces.ImageView
{
    public interface ICompareVisibilityViewModel
    {
        void LoadControlSettings(IControlSettings controlSettings);

        void ResetControlSettings();
    }
}
