/*
 * Shows the Express About layout, wired like the standard window: same view model, owned by the
 * main window.
 */
using Sydalin.About.ViewModels;
using System.Windows;

namespace Sydalin.About.Views
{
	internal partial class SydalinExpressAboutWindow : Window
	{
		public SydalinExpressAboutWindow()
		{
			InitializeComponent();

			var vm = new AboutWindowViewModel(Close);
			DataContext = vm;
			Owner = Application.Current.MainWindow;
		}
	}
}
