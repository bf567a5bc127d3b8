using System.Windows.Controls;

namespace Common.PlaceCenter.Views
{
    /// <summary>
    /// The place center tool's place in the catalog's content, over the image view that every tool
    /// shares. The tool's own controls are not among this program's parts.
    /// </summary>
    public partial class PlaceCenterView : UserControl
    {
        public PlaceCenterView(GLImageView.Views.GLImageView imageView)
        {
            InitializeComponent();
        }
    }
}
