using System.Windows.Media;

namespace Common.Settings
{
    /// <summary>
    /// A background colour the user can choose for the image area.
    /// </summary>
    public class BackgroundColor
    {
        public BackgroundColor(string name, Color color)
        {
            Name = name;
            Color = new SolidColorBrush(color);
            Color.Freeze();
        }

        public string Name { get; }

        public SolidColorBrush Color { get; }
    }
}
