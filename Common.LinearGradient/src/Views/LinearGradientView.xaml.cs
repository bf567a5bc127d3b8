using System.Windows.Controls;
using Common.LinearGradient.ViewModels;

namespace Common.LinearGradient.Views
{
    /// <summary>
    /// The linear gradient mask tool over the image view that every tool shares.
    /// </summary>
    public partial class LinearGradientView : UserControl
    {
        public LinearGradientView(GLImageView.Views.GLImageView imageView)
        {
            InitializeComponent();
            DataContext = new LinearGradientViewModel(imageView);
        }
    }
}
