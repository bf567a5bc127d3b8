/*
 * A user control that gets its HandViewModel in one of two ways. Given a GL image view, it builds
 * a new view model from the layers and render managers resolved from the application container.
 * Given an existing view model, it reuses it, which lets the full-screen window show the same
 * state.
 */
using System.Windows.Controls;
using Common.GLImageView.Views;
using Common.Hand.ViewModels;
using ApplicationEnvironment = Common.Infrastructure.ApplicationEnvironment;
using Unity;

namespace Common.Hand.Views
{
    ///<summary>
    /// Interaction logic for HandView.xaml
    ///</summary>
    public partial class HandView : UserControl
    {
        public HandView(GLImageView.Views.GLImageView imageView)
        {
            InitializeComponent();
            LoadDataContext(imageView);
        }

        public HandView(HandViewModel handViewModel)
        {
            InitializeComponent();

            LoadDataContext(handViewModel);
        }


        /// <summary>
        /// Assigns the given view model as is, so the view shares it with any other view bound to
        /// it.
        /// </summary>
        public void LoadDataContext(HandViewModel handViewModel)
        {
            DataContext = handViewModel;
        }

        public void LoadDataContext(GLImageView.Views.GLImageView imageView)
        {
            // Both managers are resolved anew on each call. No control settings or menu factory
            // are passed in, so the view model falls back to its defaults.
            var layersManager = ApplicationEnvironment.IOContainer.Instance.Resolve<Core.Interfaces.ILayersManager>();
            var renderManager = ApplicationEnvironment.IOContainer.Instance.Resolve<Core.Interfaces.IRenderManager>();

            DataContext = new HandViewModel(renderManager, layersManager, imageView);
        }

    }
}
