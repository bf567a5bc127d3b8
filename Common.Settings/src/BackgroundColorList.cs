using System.Collections.ObjectModel;
using System.Windows.Media;

namespace Common.Settings
{
    /// <summary>
    /// The background colours offered for the image area, darkest first.
    /// </summary>
    public class BackgroundColorList : ObservableCollection<BackgroundColor>
    {
        public static readonly Color DefaultColor = Color.FromRgb(0x26, 0x26, 0x26);

        public BackgroundColorList()
        {
            Add(new BackgroundColor("Black", Colors.Black));
            Add(new BackgroundColor("Dark Gray", DefaultColor));
            Add(new BackgroundColor("Gray", Color.FromRgb(0x80, 0x80, 0x80)));
            Add(new BackgroundColor("Light Gray", Color.FromRgb(0xC8, 0xC8, 0xC8)));
            Add(new BackgroundColor("White", Colors.White));
        }
    }
}
