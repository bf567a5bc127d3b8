/*
 * Builds the radial gradient view; the render and layers managers come from the application
 * container, and the given image view is shared with them in the view model.
 */
using System.Windows.Controls;
using Common.Core.Interfaces;
using Common.RadialGradient.ViewModels;
using Unity;
using ApplicationEnvironment = Common.Infrastructure.ApplicationEnvironment;

namespace Common.RadialGradient.Views
{
    public partial class RadialGradientView : UserControl
    {
        /// <summary>
        /// The managers come from the application container; the shared image view is given.
        /// </summary>
        public RadialGradientView(GLImageView.Views.GLImageView imageView)
        {
            InitializeComponent();
            var renderManager = ApplicationEnvironment.IOContainer.Instance.Resolve<IRenderManager>();
            var layersManager = ApplicationEnvironment.IOContainer.Instance.Resolve<ILayersManager>();
            // The view model is set as the data context only after the markup has loaded.
            DataContext = new RadialGradientViewModel(renderManager, layersManager, imageView);
        }
    }
}
