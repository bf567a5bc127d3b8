using System.Windows.Controls;
using System.Windows.Data;
using Common.PlaceCenter.Behaviors;
using Common.PlaceCenter.ViewModels;

namespace Common.PlaceCenter.Views
{
    /// <summary>
    /// The place-centre tool over the image view that every tool shares. The behaviour is bound
    /// here, to named sources, as it sits outside the element tree.
    /// </summary>
    public partial class PlaceCenterView : UserControl
    {
        public PlaceCenterView(GLImageView.Views.GLImageView imageView)
        {
            InitializeComponent();
            var viewModel = new PlaceCenterViewModel(imageView);
            DataContext = viewModel;
            CursorPositionBehavior.CursorImage = CursorImage;
            BindingOperations.SetBinding(CursorPositionBehavior, PlaceCenterCursorPositionBehavior.ImageWidthProperty, new Binding(nameof(ActualWidth)) { Source = Overlay });
            BindingOperations.SetBinding(CursorPositionBehavior, PlaceCenterCursorPositionBehavior.ImageHeightProperty, new Binding(nameof(ActualHeight)) { Source = Overlay });
            BindingOperations.SetBinding(CursorPositionBehavior, PlaceCenterCursorPositionBehavior.CursorPositionProperty, new Binding(nameof(PlaceCenterViewModel.CursorPosition)) { Source = viewModel, Mode = BindingMode.TwoWay });
        }
    }
}
