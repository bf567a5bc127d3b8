/*
 * Toolbar for the Sydalin crop step. Like the Aurora toolbar, it builds its own
 * CropToolbarViewModel as DataContext and forwards control events to its commands, and it also
 * commits typed crop sizes.
 */
using System.Windows;
using System.Windows.Controls;
using Common.Crop.ViewModels;
using Common.Infrastructure.Enums;

namespace Common.Crop.Views
{
    public partial class CropToolbarSydalinView : UserControl
    {
        private readonly CropToolbarViewModel _viewModel;

        public CropToolbarSydalinView()
        {
            InitializeComponent();
            _viewModel = new CropToolbarViewModel();
            DataContext = _viewModel;
        }

        private void OnCropModeSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _viewModel.CropModeCommand.Execute((CropModeEnum?)CropModesComboBox.SelectedItem);
        }

        /// <summary>
        /// The width command runs once the box loses focus, not while the user is typing, and the
        /// height box below follows the same rule.
        /// </summary>
        private void OnCropWidthLostFocus(object sender, RoutedEventArgs e)
        {
            _viewModel.CropWidthUpdatedCommand.Execute();
        }

        private void OnCropHeightLostFocus(object sender, RoutedEventArgs e)
        {
            _viewModel.CropHeightUpdatedCommand.Execute();
        }

        private void OnAngleValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            _viewModel.AngleUpdatedCommand.Execute();
        }
    }
}
