using System.Windows.Controls;

namespace Sydalin4.Views
{
    /// <summary>
    /// Interaction logic for TopMenuView.xaml
    /// </summary>
    public partial class TopMenuView : UserControl
    {
        public TopMenuView()
        {
            // Loads the XAML and assigns backgroundItem, so that field is null until this runs.
            InitializeComponent();
        }
    }
}
