/*
 * Code-behind for FiltersView that only loads its XAML and sets no DataContext itself.
 */
using System.Windows;
using JetBrains.Annotations;
using Sydalin.RightPanel.ViewModels;

namespace Sydalin4.RightPanel.Views
{
    public partial class FiltersView
    {
        public FiltersView()
        {
            InitializeComponent();
        }
    }
}
