/*
 * Toolbar view for one group of application IDs, selected in EraseViewModel.Init.
 */
using Common.Erase.ViewModels;
using System.Windows.Controls;

namespace Common.Erase.Views
{
    public partial class ToolbarEraseAuroraView : UserControl
    {
        public ToolbarEraseAuroraView()
        {
            InitializeComponent();
        }
    }
}
