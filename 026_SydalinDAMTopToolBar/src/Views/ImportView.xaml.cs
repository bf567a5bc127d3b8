/*
 * Shows the import menu, creating its own ImportViewModel as DataContext after loading the XAML.
 */
using Sydalin.DAM.TopToolBar.ViewModels;
using System.Windows.Controls;

namespace Sydalin.DAM.TopToolBar.Views
{
    public partial class ImportView: UserControl
    {
        public ImportView()
        {
            InitializeComponent();
            DataContext = new ImportViewModel();
        }
    }
}
