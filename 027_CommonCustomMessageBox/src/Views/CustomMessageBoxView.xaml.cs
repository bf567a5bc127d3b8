/*
 * WPF window that hosts the message box, creating its own view model as DataContext and listening
 * for its CloseRequest. A close request stores the result and closes the window. OnViewClosed then
 * passes the stored result on through MessageBoxClosed, so a close that never went through
 * CloseRequest reports the initial None.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Common.CustomMessageBox.Interfaces;
using Common.CustomMessageBox.ViewModels;
using Common.MVVM.DataModels;

namespace Common.CustomMessageBox.Views
{
    public partial class CustomMessageBoxView : ICustomMessageBoxView
    {
        #region Private Fields

        private readonly CustomMessageBoxViewModel _messageBoxViewModel;

        private MessageBoxResult _messageDialogResult = MessageBoxResult.None;

        #endregion



        #region Services

        public event EventHandler<MessageBoxResult> MessageBoxClosed;

        #endregion



        #region Constructors

        public CustomMessageBoxView ()
        {
            InitializeComponent();

            _messageBoxViewModel = new CustomMessageBoxViewModel();
            _messageBoxViewModel.CloseRequest += OnCloseRequestEvent;
            DataContext = _messageBoxViewModel;
        }

        #endregion



        public void ShowDialog (MessageBoxInfo info)
        {
            _messageBoxViewModel.Show(info);

            // Owner and startup location are set before the window is shown, because WPF applies
            // the startup location only when the window first appears.
            SetOwner();

            base.ShowDialog();
        }

        public void Show (MessageBoxInfo info)
        {
            _messageBoxViewModel.Show(info);

            SetOwner();

            base.Show();
        }



        #region Private Members

        private void SetOwner ()
        {
            try
            {
                var owner = Application.Current.MainWindow;
                if (owner != null && owner.IsVisible)
                {
                    Owner = owner;
                }

                // If the main window is not usable but an Owner was set earlier, that Owner is
                // kept and the dialog is still centered on it.
                WindowStartupLocation = Owner == null ? WindowStartupLocation.Manual : WindowStartupLocation.CenterOwner;
            }
            catch
            {
                // ignored
            }
        }

        private void OnCloseRequestEvent (object sender, MessageBoxResult e)
        {
            // The result is stored before Close because closing leads to OnViewClosed, which reads
            // this field when it handles the close.
            _messageDialogResult = e;
            Close();
        }

        private void OnViewClosed (object sender, EventArgs e)
        {
            MessageBoxClosed?.Invoke(this, _messageDialogResult);
        }

        private void OnViewMouseDown (object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        #endregion
    }
}
