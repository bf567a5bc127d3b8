/*
 * Hosts the top toolbar layout defined in its XAML.
 */
using System.Windows.Controls;

namespace Sydalin.DAM.TopToolBar.Views
{
    public partial class TopToolbarView : UserControl
    {
        public TopToolbarView()
        {
            InitializeComponent();
        }
    }
}
