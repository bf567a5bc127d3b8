/*
 * Describes the dialog window that the static entry point drives: its placement settings, modal
 * and modeless display of a MessageBoxInfo, and a closing event that carries the result.
 */
using System;
using System.Windows;
using Common.MVVM.DataModels;

namespace Common.CustomMessageBox.Interfaces
{
    internal interface ICustomMessageBoxView
    {
        Window Owner { get; set; }
        WindowStartupLocation WindowStartupLocation { get; set; }

        event EventHandler<MessageBoxResult> MessageBoxClosed;

        void ShowDialog (MessageBoxInfo info);
        void Show (MessageBoxInfo info);
    }
}
