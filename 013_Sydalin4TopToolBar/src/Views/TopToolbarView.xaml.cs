using System.Windows.Controls;
using Common.Core.Helpers;

namespace Sydalin4.TopToolBar.Views
{
    public partial class TopToolbarView : UserControl
    {
        /// <summary>
        /// Creates the named toggle, radio and popup parts declared in the XAML; code-behind adds
        /// no other logic.
        /// </summary>
        public TopToolbarView()
        {
            InitializeComponent();
        }
    }
}
