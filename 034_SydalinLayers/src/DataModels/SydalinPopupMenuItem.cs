using System.Windows.Media.Imaging;
using Common.MVVM.DataModels.Abstract;

namespace Sydalin.Layers.DataModels
{
    /// <summary>
    /// A popup menu item with its own icons for the pointer over it and for the chosen item.
    /// </summary>
    public class SydalinPopupMenuItem : CommonMenuItem
    {
        public BitmapImage ImageOver { get; set; }

        public BitmapImage ImageSelected { get; set; }
    }
}
