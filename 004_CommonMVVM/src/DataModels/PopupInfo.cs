using System.Windows;
using Common.Infrastructure.Interfaces;

namespace Common.MVVM.DataModels
{
    /// <summary>
    /// Where and how large an effect popup is shown: next to the element named UIElementName, at
    /// the offsets given, its pointing corner at the top or the bottom.
    /// </summary>
    public class PopupInfo : IPopupInfo
    {
        public double CornerHorizontalOffset { get; set; }

        public double Height { get; set; }

        public double HorizontalOffset { get; set; }

        public bool IsCornerAtTop { get; set; }

        public Point StartBlurPoint { get; set; }

        public string UIElementName { get; set; }

        public double VerticalOffset { get; set; }

        public double Width { get; set; }
    }
}
