using System.Windows;
using System.Windows.Input;

namespace Common.Core.Interfaces.ImageView
{
    /// <summary>
    /// The colour picker over the image view: it follows the pointer and picks the pixel under it.
    /// </summary>
    public interface IPickerViewModel
    {
        bool IsMouseOver { get; set; }

        bool IsProcessing { get; }

        void StartProcessing();

        void StopProcessing();

        void StartUpdate();

        void StopUpdate();

        void ShowPopup();

        void HidePopup();

        void TryHidePopup(MouseEventArgs args);

        void UpdatePickerPosition(MouseEventArgs args);

        void UpdatePickerPosition(object source, IManipulator manipulator);

        void SelectPixel(MouseButtonEventArgs args);

        void SelectPixel(object source, Point position);
    }
}
