using System.Windows;
using Sydalin.DAM.ImportImagesDialog.ViewModels;

namespace Sydalin.DAM.ImportImagesDialog.Views
{
    /// <summary>
    /// The Import Images dialog; it closes when its view model has imported.
    /// </summary>
    public partial class ImportImagesView : Window
    {
        public ImportImagesView()
        {
            InitializeComponent();
            DataContextChanged += (sender, args) =>
            {
                if (args.NewValue is ImportImagesViewModel viewModel)
                {
                    viewModel.Finished += Close;
                }
            };
        }
    }
}
