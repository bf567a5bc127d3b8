using System;
using System.Windows;
using System.Windows.Media.Imaging;
using Common.OverwriteDialog.Enums;
using Common.OverwriteDialog.Views;

namespace Common.OverwriteDialog
{
    /// <summary>
    /// Asks what to do with a file that already exists: overwrite it, keep both, or skip it, for
    /// this file or for all the following ones.
    /// </summary>
    public class FileOverwriteDialog
    {
        private readonly Uri _icon;

        public FileOverwriteDialog(Uri icon)
        {
            _icon = icon;
        }

        public FileOverwriteEnum ShowDialog(string fileName)
        {
            var view = new FileOverwriteView(fileName)
            {
                Owner = Application.Current?.MainWindow,
            };
            if (_icon != null)
            {
                view.Icon = BitmapFrame.Create(_icon);
            }

            view.ShowDialog();
            return view.Result;
        }
    }
}
