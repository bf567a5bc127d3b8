/*
 * Dialog window that shows the existing file's name in translated texts and turns the pressed
 * button and the apply-to-all box into one FileOverwriteEnum answer. Each button handler passes
 * its once and always values to Choose, which picks one by the check box and closes the window.
 * Closing the window any other way leaves Result at Skip. The caller reads Result after ShowDialog
 * returns.
 */
using System.Windows;
using Common.Localizer.Helpers;
using Common.OverwriteDialog.Enums;

namespace Common.OverwriteDialog.Views
{
    /// <summary>
    /// Interaction logic for FileOverwriteView.xaml
    /// </summary>
    public partial class FileOverwriteView : Window
    {
        public FileOverwriteView(string fileName)
        {
            InitializeComponent();
            Title = "File Exists".Translate();
            // The translated template must keep the {0} placeholder, or the file name is dropped.
            MessageText.Text = string.Format("A file named \"{0}\" already exists.".Translate(), fileName);
            ApplyToAllCheckBox.Content = "Do this for all files".Translate();
            OverwriteButton.Content = "Overwrite".Translate();
            KeepBothButton.Content = "Keep Both".Translate();
            SkipButton.Content = "Skip".Translate();
        }

        /// <summary>
        /// Skip until another button is pressed, so closing the window skips the file.
        /// </summary>
        public FileOverwriteEnum Result { get; private set; } = FileOverwriteEnum.Skip;

        private void OnOverwriteClick(object sender, RoutedEventArgs e)
        {
            Choose(FileOverwriteEnum.Overwrite, FileOverwriteEnum.AlwaysOverwrite);
        }

        private void OnKeepBothClick(object sender, RoutedEventArgs e)
        {
            Choose(FileOverwriteEnum.KeepBoth, FileOverwriteEnum.KeepBothAlways);
        }

        private void OnSkipClick(object sender, RoutedEventArgs e)
        {
            Choose(FileOverwriteEnum.Skip, FileOverwriteEnum.SkipAll);
        }

        private void Choose(FileOverwriteEnum once, FileOverwriteEnum always)
        {
            // IsChecked is a nullable bool, so an unset state counts as unchecked and gives the
            // once value.
            Result = ApplyToAllCheckBox.IsChecked == true ? always : once;
            // Result is set first because closing ends the caller's ShowDialog, which then reads
            // it.
            Close();
        }
    }
}
