using System.Windows;

namespace Sydalin4.RightPanel.Styles
{
    /// <summary>
    /// Interaction logic for RightPanel.SliderStyles.xaml
    /// </summary>
    public partial class SliderStyles : ResourceDictionary
    {
        /// <summary>
        /// Adds no behaviour; the styles live entirely in the matching XAML.
        /// </summary>
        public SliderStyles()
        {
        }
    }
}
