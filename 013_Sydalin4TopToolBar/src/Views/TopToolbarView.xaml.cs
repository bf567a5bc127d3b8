using System.Windows.Controls;
using Common.Core.Helpers;
using Sydalin4.TopToolBar.ViewModels;

namespace Sydalin4.TopToolBar.Views
{
    public partial class TopToolbarView : UserControl
    {
        /// <summary>
        /// Creates the named toggle, radio and popup parts declared in the XAML.
        /// </summary>
        public TopToolbarView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A value picked in the open zoom list is applied at once; a selection the view model sets
        /// itself (the scale shown now) is not applied again.
        /// </summary>
        private void OnZoomSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var viewModel = (TopToolbarViewModel)DataContext;
            if (ZoomPopup.IsOpen && viewModel.ZoomCommand.CanExecute())
            {
                viewModel.ZoomCommand.Execute();
            }
        }
    }
}
