/*
 * Toolbar for the Aurora crop step. It relays control events to the commands of a
 * CropToolbarViewModel that it creates for itself and uses as DataContext, so each toolbar
 * instance keeps its own state.
 */
using System.Windows;
using System.Windows.Controls;
using Common.Crop.ViewModels;
using Common.Infrastructure.Enums;

namespace Common.Crop.Views
{
    public partial class CropToolbarAuroraView : UserControl
    {
        private readonly CropToolbarViewModel _viewModel;

        public CropToolbarAuroraView()
        {
            InitializeComponent();
            _viewModel = new CropToolbarViewModel();
            DataContext = _viewModel;
        }

        private void OnCropModeSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Unboxing the selected item to a nullable enum passes null when nothing is selected.
            _viewModel.CropModeCommand.Execute((CropModeEnum?)CropModesComboBox.SelectedItem);
        }

        private void OnAngleValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            _viewModel.AngleUpdatedCommand.Execute();
        }
    }
}
