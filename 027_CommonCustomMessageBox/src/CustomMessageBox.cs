/*
 * Opens a custom message box through static calls, building a new dialog view each time and
 * centering it on the application's main window when that window is visible. ShowDialog blocks
 * until the modal window closes. The view's MessageBoxClosed event, handled by
 * OnMessageDialogClosed, stores the chosen result in the static _dialogResult, and ShowDialog then
 * returns that value.
 */
using System;
using System.Windows;
using Common.CustomMessageBox.Interfaces;
using Common.CustomMessageBox.Views;
using Common.Infrastructure.Logics.Loggers;
using Common.MVVM.DataModels;

namespace Common.CustomMessageBox
{
    public class CustomMessageBox
    {
        private static ICustomMessageBoxView   _dialogView;
        /// <summary>
        /// Shared across calls; it holds whatever the last closed dialog reported, including a
        /// dialog opened with Show.
        /// </summary>
        private static MessageBoxResult        _dialogResult;

        public static void Show (MessageBoxInfo info)
        {
            InitializeDialog();

            _dialogView.Show(info);
        }

        public static MessageBoxResult ShowDialog (MessageBoxInfo info)
        {
            InitializeDialog();

            _dialogView.ShowDialog(info);

            return _dialogResult;
        }

        #region Private Members

        private static void InitializeDialog ()
        {
            var owner = Application.Current.MainWindow;

            _dialogView = new CustomMessageBoxView();
            _dialogView.MessageBoxClosed += OnMessageDialogClosed;

            try
            {
                // A hidden or absent main window cannot own the dialog, so the dialog falls back
                // to manual placement.
                if (owner != null && owner.IsVisible)
                {
                    _dialogView.Owner = owner;
                    _dialogView.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    return;
                }

                _dialogView.WindowStartupLocation = WindowStartupLocation.Manual;
            }
            catch (Exception ex)
            {
                Log.Warning(ex);
            }
        }

        private static void OnMessageDialogClosed (object sender, MessageBoxResult e)
        {
            _dialogResult = e;
        }

        #endregion
    }
}
