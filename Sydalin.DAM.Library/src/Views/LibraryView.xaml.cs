using System.Windows;
using System.Windows.Controls;
using Sydalin.DAM.Core.Models.Nodes;
using Sydalin.DAM.Library.ViewModels;

namespace Sydalin.DAM.Library.Views
{
    /// <summary>
    /// The library's tree: All Photos with the catalog's folders, and the Trash. The node picked
    /// becomes the current one.
    /// </summary>
    public partial class LibraryView : UserControl
    {
        private readonly LibraryViewModel _viewModel;

        public LibraryView(LibraryViewModel viewModel)
        {
            InitializeComponent();
            _viewModel = viewModel;
            DataContext = viewModel;
        }

        private void OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            _viewModel.SelectedNode = e.NewValue as CatalogNodeModel;
        }
    }
}
