using System;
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
            : this(name => name)
        {
        }

        /// <summary>
        /// The names are shown as the given function turns them (the image views translate them).
        /// </summary>
        public BackgroundColorList(Func<string, string> getName)
        {
            Add(new BackgroundColor(getName("Black"), Colors.Black));
            Add(new BackgroundColor(getName("Dark Gray"), DefaultColor));
            Add(new BackgroundColor(getName("Gray"), Color.FromRgb(0x80, 0x80, 0x80)));
            Add(new BackgroundColor(getName("Light Gray"), Color.FromRgb(0xC8, 0xC8, 0xC8)));
            Add(new BackgroundColor(getName("White"), Colors.White));
        }
    }
}
