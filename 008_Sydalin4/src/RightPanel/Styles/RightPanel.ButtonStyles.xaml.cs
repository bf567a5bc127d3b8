using System.Windows;

namespace Sydalin4.RightPanel.Styles
{
    /// <summary>
    /// Interaction logic for RightPanel.ButtonStyles.xaml
    /// </summary>
    public partial class ButtonStyles : ResourceDictionary
    {
        /// <summary>
        /// Adds no behaviour; the styles live entirely in the matching XAML.
        /// </summary>
        public ButtonStyles()
        {
        }
    }
}
