using System.Windows;
using System.Windows.Controls;
using Sydalin.PreviewImage.ViewModels;

namespace Sydalin.PreviewImage.Views
{
	/// <summary>
	/// Interaction logic for PreviewImageView.xaml
	/// </summary>
	public partial class PreviewImageView
	{
		public PreviewImageView(PreviewImageViewModel viewModel)
		{
			// The view model is set before InitializeComponent so bindings created while the XAML
			// loads resolve against it at once.
			DataContext = viewModel;
			InitializeComponent();
		}
	}
}
