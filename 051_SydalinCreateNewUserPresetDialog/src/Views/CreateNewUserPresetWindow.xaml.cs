/*
 * Code-behind for the preset-name dialog: the view model calls it to focus and select the name
 * box, then show the window modally, owned by the application's main window.
 */
using System.Windows;

namespace Sydalin.CreateNewUserPresetDialog.Views
{
    /// <summary>
    /// Interaction logic for CreateNewUserPresetWindow.xaml
    /// </summary>
    public partial class CreateNewUserPresetWindow : Window
    {
        public CreateNewUserPresetWindow()
        {
            InitializeComponent();
        }

        public void SetFocusToTextBox()
        {
            NamePresetTextBox.Focus();
            NamePresetTextBox.SelectAll();
        }

        public void ShowCreateDialog()
        {
            Owner = Application.Current.MainWindow;
            ShowDialog();
        }
    }
}
