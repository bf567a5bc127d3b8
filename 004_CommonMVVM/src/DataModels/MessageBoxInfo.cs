using System;
using System.Windows;

namespace Common.MVVM.DataModels
{
    /// <summary>
    /// What a custom message box shows: text, caption, buttons, the OK and Cancel callbacks and the
    /// widest the dialog may grow. Button labels left empty keep the translated defaults.
    /// </summary>
    public class MessageBoxInfo
    {
        /// <summary>
        /// int.MaxValue leaves the width unbounded, so the text breaks only where it has line breaks.
        /// </summary>
        public MessageBoxInfo(string messageBoxText, string caption, MessageBoxButton button = MessageBoxButton.OK,
                              Action onOkClick = null, Action onCancelClick = null, int maxWidth = int.MaxValue)
        {
            Text = messageBoxText;
            Caption = caption;
            Buttons = button;
            OkCommand = onOkClick;
            CancelCommand = onCancelClick;
            MaxWidth = maxWidth;
        }

        public string Text { get; }

        public string Caption { get; }

        public MessageBoxButton Buttons { get; }

        public Action OkCommand { get; }

        public Action CancelCommand { get; }

        public int MaxWidth { get; }

        public string OkButtonText { get; set; }

        public string YesButtonText { get; set; }

        public string NoButtonText { get; set; }

        public string CancelButtonText { get; set; }
    }
}
