/*
 * Code-behind for HistoryView; the constructor only loads the XAML content and sets no DataContext
 * itself.
 */
using System.Windows;
using System.Windows.Controls;
using JetBrains.Annotations;
using Sydalin4.RightPanel.StyleSelectors;
using Sydalin.RightPanel.ViewModels;

namespace Sydalin4.RightPanel.Views
{
    public partial class HistoryView
    {
        public HistoryView()
        {
           InitializeComponent();
        }
    }
}
