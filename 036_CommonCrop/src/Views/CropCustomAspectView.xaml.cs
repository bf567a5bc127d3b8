using System.Windows;

namespace Common.Crop.Views
{
    /// <summary>
    /// Asks for the width and height of a custom ratio; the text boxes edit the toolbar view
    /// model it is given as DataContext.
    /// </summary>
    public partial class CropCustomAspectView : Window
    {
        public CropCustomAspectView()
        {
            InitializeComponent();
        }

        private void OnOkClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
