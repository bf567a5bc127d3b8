using System.Windows;

namespace Common.ExportDialog.Views
{
    /// <summary>
    /// The export dialog's window; its opener gives it its view model and closes it when the
    /// export starts or is cancelled.
    /// </summary>
    public partial class ExportDialogView : Window
    {
        public ExportDialogView()
        {
            InitializeComponent();
        }
    }
}
