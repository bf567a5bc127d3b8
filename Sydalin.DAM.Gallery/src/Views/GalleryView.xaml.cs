using System.Windows.Controls;
using Sydalin.DAM.Gallery.ViewModels;

namespace Sydalin.DAM.Gallery.Views
{
    /// <summary>
    /// The gallery's images of the library's current node; the selected one is the image the
    /// program works on.
    /// </summary>
    public partial class GalleryView : UserControl
    {
        public GalleryView(GalleryViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }
    }
}
