/*
 * Window code-behind that only loads its XAML markup; the caller assigns the view model as
 * DataContext.
 */
using System.Windows;

namespace Sydalin.DAM.CatalogWasNotFoundDialog.Views
{
    /// <summary>
    /// Interaction logic for CatalogWasNotFoundView.xaml
    /// </summary>
    internal partial class CatalogWasNotFoundView : Window
    {
        public CatalogWasNotFoundView()
        {
            InitializeComponent();
        }
    }
}
