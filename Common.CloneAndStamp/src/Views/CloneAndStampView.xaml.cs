using System.Windows.Controls;
using Common.CloneAndStamp.ViewModels;

namespace Common.CloneAndStamp.Views
{
    /// <summary>
    /// The clone and stamp tool over the image view that every tool shares.
    /// </summary>
    public partial class CloneAndStampView : UserControl
    {
        public CloneAndStampView(GLImageView.Views.GLImageView imageView)
        {
            InitializeComponent();
            DataContext = new CloneAndStampViewModel(imageView);
        }
    }
}
