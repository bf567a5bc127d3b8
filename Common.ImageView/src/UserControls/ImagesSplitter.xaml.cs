using System.Windows.Controls;

namespace Common.ImageView.UserControls
{
    /// <summary>
    /// The line between the original (left) and the result (right) while they are compared side by
    /// side; shown while the compare state of the image view model asks for it.
    /// </summary>
    public partial class ImagesSplitter : UserControl
    {
        public ImagesSplitter()
        {
            InitializeComponent();
        }
    }
}
