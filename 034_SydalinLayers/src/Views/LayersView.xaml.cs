using System.Windows.Controls;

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
	}
}
