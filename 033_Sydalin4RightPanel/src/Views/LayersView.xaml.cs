/*
 * Code-behind for LayersView; the constructor only loads the XAML and sets no DataContext itself.
 */
using System.Windows;
using System.Windows.Controls;
using JetBrains.Annotations;
using Sydalin.RightPanel.ViewModels;

namespace Sydalin4.RightPanel.Views
{
    public partial class LayersView
    {
        public LayersView()
        {
            InitializeComponent();
        }
    }
}
