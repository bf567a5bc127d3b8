/*
 * Shows a blocking overlay while the UI is disabled, by setting IsVisible to the inverse of the
 * model's flag. On block it remembers the main window's state unless the window is minimized. On
 * unblock it restores that state if the window is minimized at that moment.
 */
using Common.MVVM;
using Common.ProgressIndicator.Models;
using System.Windows;

namespace Common.ProgressIndicator.ViewModels
{
    class UIBlockerViewModel : ObservableItem
    {
        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                _isVisible = value;
                RaisePropertyChanged(nameof(IsVisible));
            }
        }

        private UIBlockerModel _model;

        /// <summary>
        /// The last non-minimized state seen at a block. Its default is WindowState.Normal, so an
        /// unblock with no earlier block restores a minimized window to Normal.
        /// </summary>
        private WindowState mainWindowState;

        private bool _isVisible;

        public UIBlockerViewModel()
        {
            Init();
        }

        private void Init()
        {
            _model = new UIBlockerModel();
            _model.UIEnabledChanged += OnUIEnabledChanged;
        }

        private void OnUIEnabledChanged(bool uiEnabled)
        {
            IsVisible = !uiEnabled;
            HandleWindowState(uiEnabled);
        }

        private void HandleWindowState(bool uiEnabled)
        {
            // This runs on the UI thread because the model subscribes with ThreadOption.UIThread,
            // which is what allows touching the main window here.
            Window mainWindow = Application.Current.MainWindow;
            WindowState currentState = mainWindow.WindowState;
            
            if (uiEnabled)
            {
                // For example, if the UI is blocked while Maximized and the user then minimizes
                // the window, the unblock returns it to Maximized.
                if (currentState == WindowState.Minimized)
                {
                    mainWindow.WindowState = mainWindowState;
                }
            }
            else
            {
                if (currentState != WindowState.Minimized)
                {
                    mainWindowState = currentState;
                }
            }
        }
    }
}
