using System.Windows;

namespace Sydalin4.Styles.Tools
{
    /// <summary>
    /// Interaction logic for Tools.ButtonStyles.xaml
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
