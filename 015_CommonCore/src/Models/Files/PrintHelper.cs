using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Common.Core.Models.Files
{
    /// <summary>
    /// Prints an image on one page after the user has chosen a printer.
    /// </summary>
    public static class PrintHelper
    {
        /// <summary>
        /// The image is scaled to fit the printable area with its aspect ratio kept. Nothing is
        /// printed when there is no image or the user cancels the dialog.
        /// </summary>
        public static void Print(ImageSource image)
        {
            if (image == null)
            {
                return;
            }

            var dialog = new PrintDialog();
            if (dialog.ShowDialog() != true)
            {
                return;
            }

            var pageSize = new Size(dialog.PrintableAreaWidth, dialog.PrintableAreaHeight);
            var visual = new System.Windows.Controls.Image { Source = image, Stretch = Stretch.Uniform };
            visual.Measure(pageSize);
            visual.Arrange(new Rect(pageSize));
            dialog.PrintVisual(visual, "Image");
        }
    }
}
