using System.Windows;

namespace Sydalin4.RightPanel.Styles
{
    /// <summary>
    /// Interaction logic for RightPanel.TextBlockStyles.xaml
    /// </summary>
    public partial class TextBlockStyles : ResourceDictionary
    {
        /// <summary>
        /// Adds no behaviour; the styles live entirely in the matching XAML.
        /// </summary>
        public TextBlockStyles()
        {
        }
    }
}
