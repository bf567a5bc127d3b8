using System.Windows.Controls;

namespace Common.LinearGradient.Views
{
    /// <summary>
    /// The linear gradient mask tool's place in the catalog's content, over the image view that every tool
    /// shares. The tool's own controls are not among this program's parts.
    /// </summary>
    public partial class LinearGradientView : UserControl
    {
        public LinearGradientView(GLImageView.Views.GLImageView imageView)
        {
            InitializeComponent();
        }
    }
}
