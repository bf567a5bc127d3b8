using System.Windows;
using System.Windows.Controls;
using Common.Crop.ViewModels;
using Common.Infrastructure.ApplicationEnvironment;
using Unity;

namespace Common.Crop.Views
{
    public partial class CropImageView : UserControl
    {
        private readonly CropImageViewModel _viewModel;

        /// <summary>
        /// Built once by the navigation factory; the view model's managers come from the
        /// application container.
        /// </summary>
        public CropImageView()
        {
            InitializeComponent();
            _viewModel = IOContainer.Instance.Resolve<CropImageViewModel>();
            DataContext = _viewModel;
        }

        /// <summary>
        /// Each time the crop step is shown the frame is handed to the view model, which loads the
        /// document's image into it.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            _viewModel.CropInstance = CropControl;
            _viewModel.InitDefaultSettings();
            _viewModel.LoadedCommand.Execute();
        }
    }
}
