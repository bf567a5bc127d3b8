using System.Windows.Controls;
using Common.DodgeBurn.ViewModels;

namespace Common.DodgeBurn.Views
{
    /// <summary>
    /// The dodge and burn tool over the image view that every tool shares.
    /// </summary>
    public partial class DodgeBurnView : UserControl
    {
        public DodgeBurnView(GLImageView.Views.GLImageView imageView)
        {
            InitializeComponent();
            DataContext = new DodgeBurnViewModel(imageView);
        }
    }
}
