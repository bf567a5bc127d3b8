using System.Windows.Controls;
using Common.PlaceCenter.ViewModels;

namespace Common.PlaceCenter.Views
{
    /// <summary>
    /// The place-centre tool over the image view that every tool shares.
    /// </summary>
    public partial class PlaceCenterView : UserControl
    {
        public PlaceCenterView(GLImageView.Views.GLImageView imageView)
        {
            InitializeComponent();
            DataContext = new PlaceCenterViewModel(imageView);
        }
    }
}
