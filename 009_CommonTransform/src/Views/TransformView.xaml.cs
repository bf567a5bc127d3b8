using System.Windows;
using System.Windows.Controls;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Transform.ViewModels;
using Unity;

namespace Common.Transform.Views
{
    public partial class TransformView : UserControl
    {
        private readonly TransformViewModel _viewModel;

        /// <summary>
        /// Built once by the navigation factory; the view model takes the render and layers
        /// managers from the application container.
        /// </summary>
        public TransformView()
        {
            InitializeComponent();
            _viewModel = IOContainer.Instance.Resolve<TransformViewModel>();
            DataContext = _viewModel;
        }

        /// <summary>
        /// The zoom model reads the size it may fill from AvailableWidth and AvailableHeight.
        /// </summary>
        private void OnImageGridSizeChanged(object sender, SizeChangedEventArgs e)
        {
            _viewModel.ZoomImageViewModel.AvailableWidth = e.NewSize.Width;
            _viewModel.ZoomImageViewModel.AvailableHeight = e.NewSize.Height;
            _viewModel.ZoomImageViewModel.SizeChangedCommand.Execute();
        }
    }
}
