using System.Windows.Controls;

namespace Common.SunRays.Views
{
    /// <summary>
    /// The sun rays tool's place in the catalog's content, over the image view that every tool
    /// shares. The tool's own controls are not among this program's parts.
    /// </summary>
    public partial class SunRaysView : UserControl
    {
        public SunRaysView(GLImageView.Views.GLImageView imageView)
        {
            InitializeComponent();
        }
    }
}
