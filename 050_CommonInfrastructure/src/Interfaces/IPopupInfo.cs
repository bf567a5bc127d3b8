/*
 * Mutable placement data for a popup: its size, its offsets, whether its corner sits at the top, a
 * WPF start point for blur and a UI element name.
 */
using System.Windows;

namespace Common.Infrastructure.Interfaces
{
    public interface IPopupInfo
    {
        double CornerHorizontalOffset { get; set; }
        double Height { get; set; }
        double HorizontalOffset { get; set; }
        bool IsCornerAtTop { get; set; }
        Point StartBlurPoint { get; set; }
        string UIElementName { get; set; }
        double VerticalOffset { get; set; }
        double Width { get; set; }
    }
}
