/*
 * Code-behind that loads the toolbar view's XAML-defined content on construction.
 */
using System.Windows.Controls;

namespace Sydalin.TopToolbar.Views
{
    public partial class TopToolbarView : UserControl
    {
        public TopToolbarView()
        {
            InitializeComponent();
        }
    }
}
