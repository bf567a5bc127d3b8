/*
 * Base window that takes the main view model as its DataContext and hooks a window procedure once
 * its native handle exists. It sizes and places itself either for a first launch or from the
 * stored placement. Closing records the placement and shuts the whole application down, and the
 * caption buttons minimise, toggle maximise and close.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using Common.App.Helpers;
using Common.App.ViewModels;
using Common.Infrastructure.DataModels.Migration;
using Common.Native.Helpers;
using static Sydalin.DAM.Core.Settings.SettingsProvider;
using Point = System.Windows.Point;

namespace Common.App
{
    public abstract class MainWindowBase : Window
    {
        private readonly WindowBaseHelper _windowBaseHelper;

        private IMainWindowViewModelBase _viewModel;

        protected MainWindowBase(IMainWindowViewModelBase viewModel)
        {
            _viewModel = viewModel;

            DataContext = viewModel;

            _windowBaseHelper = new DAMWindowHelper(this);

            SourceInitialized += Window_SourceInitialized;
        }

        /// <summary>
        /// Delegates to the view model; ApplicationBase awaits this before showing the window.
        /// </summary>
        public Task InitializeAsync(MigrationResult migrationResult)
        {
            return _viewModel.InitializeAsync(migrationResult);
        }

        /// <summary>
        /// Ends the whole application, not only this window.
        /// </summary>
        public void MainWindow_OnClosing(object sender, CancelEventArgs e)
        {
            Application.Current?.Shutdown();
        }

        /// <summary>
        /// The native handle only exists from SourceInitialized on, so the hook cannot be added in
        /// the constructor. A first launch gets a fixed-size, centred window. Later launches
        /// restore the placement the helper recorded when the window last closed.
        /// </summary>
        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            var hwndSource = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
            hwndSource?.AddHook(_windowBaseHelper.WindowProc);

            if (DAMSettings.IsFirstLaunch)
            {
                SetFirstLaunchWindowSettings();
            }
            else
            {
                WindowStartupLocation = WindowStartupLocation.Manual;
                ResizeMode = ResizeMode.CanResize;
                SizeToContent = SizeToContent.Manual;
                _windowBaseHelper.SetPlacement();
            }
        }

        protected virtual void SetFirstLaunchWindowSettings()
        {
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            ResizeMode = ResizeMode.NoResize;
            SizeToContent = SizeToContent.WidthAndHeight;

            CenterWindowOnScreen();
        }

        /// <summary>
        /// Uses the current Width and Height. For example, a 1200×800 window on a 1920×1080 primary
        /// screen gets Left 360 and Top 140.
        /// </summary>
        protected void CenterWindowOnScreen()
        {
            double screenWidth = SystemParameters.PrimaryScreenWidth;
            double screenHeight = SystemParameters.PrimaryScreenHeight;

            this.Left = screenWidth / 2 - this.Width / 2;
            this.Top = screenHeight / 2 - this.Height / 2;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            _windowBaseHelper.GetPlacement();
        }

        protected void Minimize_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        protected void Maximize_Click(object sender, RoutedEventArgs e)
        {
            // Maximising is refused while resizing is off, as in the first-launch layout.
            if (ResizeMode != ResizeMode.NoResize)
            {
                WindowState = (WindowState == WindowState.Maximized)
                                  ? WindowState.Normal
                                  : WindowState.Maximized;
            }
        }

        protected void Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
