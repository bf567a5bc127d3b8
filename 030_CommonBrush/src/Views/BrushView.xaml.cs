/*
 * Builds the brush panel around a shared image view. It takes the render and layers managers from
 * the application container, gives them to a new BrushViewModel and binds that model as the
 * DataContext. A preset chosen in the list is handed on to the toolbar's command.
 */
using System.Windows.Controls;
using Common.Brush.ViewModels;
using Common.Core.Interfaces;
using Unity;
using ApplicationEnvironment = Common.Infrastructure.ApplicationEnvironment;

namespace Common.Brush.Views
{
    public partial class BrushView : UserControl
    {
        private readonly BrushViewModel _viewModel;

        /// <summary>
        /// The managers come from the application container; the shared image view is given.
        /// </summary>
        public BrushView(GLImageView.Views.GLImageView imageView)
        {
            InitializeComponent();
            var renderManager = ApplicationEnvironment.IOContainer.Instance.Resolve<IRenderManager>();
            var layersManager = ApplicationEnvironment.IOContainer.Instance.Resolve<ILayersManager>();
            _viewModel = new BrushViewModel(renderManager, layersManager, imageView);
            DataContext = _viewModel;
        }

        private void OnPresetSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The item is passed as it is, so a cleared selection passes null.
            _viewModel.ToolBarViewModel.SelectedItemChangedCommand.Execute(PresetsListBox.SelectedItem);
        }
    }
}
