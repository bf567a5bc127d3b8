/*
 * Code-behind for InfoView that loads its XAML and then binds it to the InfoViewModel passed to
 * the constructor.
 */
using System.Windows;
using JetBrains.Annotations;
using Sydalin.DAM.Info.ViewModels;

namespace Sydalin4.RightPanel.Views
{
    public partial class InfoView
    {
        public InfoView([NotNull] InfoViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }
    }
}
