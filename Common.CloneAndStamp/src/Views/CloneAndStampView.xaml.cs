using System.Windows.Controls;

namespace Common.CloneAndStamp.Views
{
    /// <summary>
    /// The clone and stamp tool's place in the catalog's content, over the image view that every tool
    /// shares. The tool's own controls are not among this program's parts.
    /// </summary>
    public partial class CloneAndStampView : UserControl
    {
        public CloneAndStampView(GLImageView.Views.GLImageView imageView)
        {
            InitializeComponent();
        }
    }
}
