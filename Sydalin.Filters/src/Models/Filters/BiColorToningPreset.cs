using System.Windows.Media;

namespace Sydalin.Filters.Models.Filters
{
    /// <summary>
    /// A pair of colours of the two-colour toning filter; the custom entry leaves the colours to
    /// the user.
    /// </summary>
    public class BiColorToningPreset
    {
        public BiColorToningPreset(Color colorTop, Color colorBottom, string groupName, string name, bool doShowColorBox)
        {
            ColorTop = colorTop;
            ColorBottom = colorBottom;
            GroupName = groupName;
            Name = name;
            DoShowColorBox = doShowColorBox;
        }

        public Color ColorTop { get; }

        public Color ColorBottom { get; }

        public string GroupName { get; }

        public string Name { get; }

        /// <summary>
        /// False for the custom entry, whose colours are not set by the preset.
        /// </summary>
        public bool DoShowColorBox { get; }
    }
}
