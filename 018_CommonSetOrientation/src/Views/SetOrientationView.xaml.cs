/*
 * Code-behind for the set-orientation view. It resolves IRenderManager from the Unity container
 * and builds SetOrientationViewModel around the given image view. The result becomes its
 * DataContext.
 */
using System.Windows.Controls;
using Common.Core.Interfaces;
using Common.GLImageView.Views;
using ApplicationEnvironment = Common.Infrastructure.ApplicationEnvironment;
using Common.SetOrientation.ViewModels;
using Unity;

namespace Common.SetOrientation.Views
{
    public partial class SetOrientationView : UserControl
    {
        public SetOrientationView(GLImageView.Views.GLImageView imageView)
        {
            InitializeComponent();
            LoadDataContext(imageView);
        }

        private void LoadDataContext(GLImageView.Views.GLImageView imageView)
        {
            // The container must already have an IRenderManager registered, or Resolve fails here.
            var renderManager = ApplicationEnvironment.IOContainer.Instance.Resolve<IRenderManager>();
            var viewModel = new SetOrientationViewModel(renderManager, imageView);
            DataContext = viewModel;
        }
    }
}
