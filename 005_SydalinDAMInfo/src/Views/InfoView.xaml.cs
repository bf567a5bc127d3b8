using System.Windows.Controls;
using Sydalin.DAM.Info.ViewModels;

namespace Sydalin.DAM.Info.Views
{
    /// <summary>
    /// The catalog's Info panel: the selected image's file and camera details and its histogram.
    /// </summary>
    public partial class InfoView : UserControl
    {
        public InfoView(InfoViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }
    }
}
