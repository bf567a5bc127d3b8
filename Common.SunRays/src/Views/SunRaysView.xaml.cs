using System.Windows.Controls;
using Common.PlaceCenter.Views;

namespace Common.SunRays.Views
{
    /// <summary>
    /// The sun rays tool: the sun's centre is placed on the image as 001's place-centre tool
    /// places a centre, over the image view that every tool shares.
    /// </summary>
    public partial class SunRaysView : UserControl
    {
        public SunRaysView(GLImageView.Views.GLImageView imageView)
        {
            InitializeComponent();
            var placeCenterView = new PlaceCenterView(imageView);
            PlaceCenterHost.Content = placeCenterView;
            DataContext = placeCenterView.DataContext;
        }
    }
}
