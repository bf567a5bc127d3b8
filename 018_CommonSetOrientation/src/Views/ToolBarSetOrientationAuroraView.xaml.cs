/*
 * Aurora toolbar layout; SetOrientationViewModel.Init assigns its data context.
 */
using System.Windows.Controls;

namespace Common.SetOrientation.Views
{
    public partial class ToolBarSetOrientationAuroraView : UserControl
    {
        public ToolBarSetOrientationAuroraView()
        {
            InitializeComponent();
        }
    }
}
