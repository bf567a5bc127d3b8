/*
 * Code-behind that sets the preview view model as DataContext before InitializeComponent, so XAML
 * bindings resolve against it. It forwards grid size changes and left-button, move and wheel
 * events to the zoom view model's commands, and right-button-up to the popup command.
 */
using System.Windows;
using System.Windows.Input;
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
			DataContext = viewModel;
			InitializeComponent();
		}

		/// <summary>
		/// Read through DataContext on each event, so it follows the view model that is current.
		/// </summary>
		private ZoomImageViewModel Zoom => ((PreviewImageViewModel)DataContext).ZoomImageViewModel;

		/// <summary>
		/// The zoom model reads the size the preview may fill from AvailableWidth and AvailableHeight.
		/// </summary>
		private void OnImagesGridSizeChanged(object sender, SizeChangedEventArgs e)
		{
			// Both values are written before the command runs, because SizeChangedCommand reads
			// them back through OnGetSizeView.
			Zoom.AvailableWidth = e.NewSize.Width;
			Zoom.AvailableHeight = e.NewSize.Height;
			Zoom.SizeChangedCommand.Execute();
		}

		private void OnInputMouseLeftButtonDown(object sender, MouseButtonEventArgs e) => Zoom.MouseLeftButtonDownCommand.Execute(e);

		private void OnInputMouseLeftButtonUp(object sender, MouseButtonEventArgs e) => Zoom.MouseLeftButtonUpCommand.Execute(e);

		private void OnInputMouseMove(object sender, MouseEventArgs e) => Zoom.MouseMoveCommand.Execute(e);

		private void OnInputMouseWheel(object sender, MouseWheelEventArgs e) => Zoom.MouseWheelCommand.Execute(e);

		private void OnInputMouseRightButtonUp(object sender, MouseButtonEventArgs e) => ((PreviewImageViewModel)DataContext).ShowPopupCommand.Execute(e);
	}
}
