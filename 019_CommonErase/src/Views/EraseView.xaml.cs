/*
 * Hosts the erase screen for a given image view. It resolves the render and layers managers from
 * the application container and sets a new EraseViewModel built from them as its DataContext.
 */
using Common.Core.Interfaces;
using Common.Erase.ViewModels;
using Common.GLImageView.Views;
using ApplicationEnvironment = Common.Infrastructure.ApplicationEnvironment;
using Common.MVVM;
using System.Windows;
using System.Windows.Controls;
using Unity;

namespace Common.Erase.Views
{
    public partial class EraseView : UserControl
    {
        public EraseView(GLImageView.Views.GLImageView imageView)
        {
            InitializeComponent();
            LoadDataContext(imageView);
        }

        private void LoadDataContext(GLImageView.Views.GLImageView imageView)
        {
            // Both services must be registered in the container before this view is created.
            IRenderManager renderManager = ApplicationEnvironment.IOContainer.Instance.Resolve<IRenderManager>();
            ILayersManager colorLayersManager = ApplicationEnvironment.IOContainer.Instance.Resolve<ILayersManager>();

            EraseViewModel viewModel = new EraseViewModel(renderManager, colorLayersManager, imageView);

            DataContext = viewModel;
        }
    }
}
