/*
 * Code-behind for RightPanelView; the data context is assigned before InitializeComponent, so
 * bindings already see it while the XAML loads.
 */
using System.Windows;
using JetBrains.Annotations;
using Sydalin.RightPanel.ViewModels;

namespace Sydalin4.RightPanel.Views
{
    public partial class RightPanelView
    {
        public RightPanelView(object dataContext)
        {
            DataContext = dataContext;
            InitializeComponent();
        }
    }
}
