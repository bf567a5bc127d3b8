using System.Windows.Controls;

namespace Common.DodgeBurn.Views
{
    /// <summary>
    /// The dodge and burn tool's place in the catalog's content, over the image view that every tool
    /// shares. The tool's own controls are not among this program's parts.
    /// </summary>
    public partial class DodgeBurnView : UserControl
    {
        public DodgeBurnView(GLImageView.Views.GLImageView imageView)
        {
            InitializeComponent();
        }
    }
}
