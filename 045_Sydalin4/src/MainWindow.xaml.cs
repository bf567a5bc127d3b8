/*
 * On its first launch the main window sets a 1250×700 minimum size, allows resizing and centers
 * itself on screen.
 */
using System.Windows;
using Common.App;
using Common.App.ViewModels;

namespace Sydalin4
{
    public partial class MainWindow : MainWindowBase
    {
        public MainWindow(IMainWindowViewModelBase viewModel)
            : base(viewModel)
        {
            InitializeComponent();
        }

        protected override void SetFirstLaunchWindowSettings()
        {
            MinWidth = 1250;
            MinHeight = 700;
            ResizeMode = ResizeMode.CanResize;
            CenterWindowOnScreen();
        }
    }
}
