using System.Windows.Controls;
using Sydalin.Layers.VIewModels;

namespace Sydalin.Layers.Views
{
	/// <summary>
	/// Interaction logic for LayersView.xaml
	/// </summary>
	public partial class LayersView : UserControl
	{
		public LayersView()
		{
			// Loads the XAML, so the named slider and list exist only after this call.
			InitializeComponent();
		}

		/// <summary>
		/// A layer the user picks in the list becomes the document's current layer.
		/// </summary>
		private void OnLayersListSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (DataContext is LayersViewModelBase viewModel && LayersList.SelectedItem is LayerViewModelBase layer && layer != viewModel.CurrentLayer)
			{
				viewModel.CurrentLayer = layer;
				viewModel.SelectLayerCommand.Execute();
			}
		}
	}
}
