/*
 * Code-behind of the main content's WPF control; it only loads its markup.
 */
using System.Windows.Controls;

namespace Sydalin4.MainContent.Views
{
    public partial class MainContentView : UserControl
    {
        public MainContentView()
        {
            InitializeComponent();
        }
    }
}
