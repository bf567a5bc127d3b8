using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Common.UserControls.Controls
{
    /// <summary>
    /// A picture of the dragged list item drawn over the list, moved up and down with the
    /// pointer while the item is dragged.
    /// </summary>
    public class DragAdorner : Adorner
    {
        private readonly AdornerLayer _adornerLayer;
        private readonly VisualBrush _brush;
        private readonly Size _size;
        private readonly Point _location;
        private double _offsetTop;

        private DragAdorner(UIElement adornedElement, UIElement draggedElement, AdornerLayer adornerLayer)
            : base(adornedElement)
        {
            _adornerLayer = adornerLayer;
            _brush = new VisualBrush(draggedElement) { Opacity = 0.7, Stretch = Stretch.None };
            _size = draggedElement.RenderSize;
            _location = draggedElement.TranslatePoint(new Point(), adornedElement);
            IsHitTestVisible = false;
        }

        /// <summary>
        /// Pixels the picture is moved down from where the dragged item lies.
        /// </summary>
        public double OffsetTop
        {
            get => _offsetTop;
            set
            {
                _offsetTop = value;
                InvalidateVisual();
            }
        }

        /// <summary>
        /// Puts the picture of draggedElement on the adorner layer of adornedElement.
        /// </summary>
        public static DragAdorner CreateAdorner(UIElement adornedElement, UIElement draggedElement)
        {
            var adornerLayer = AdornerLayer.GetAdornerLayer(adornedElement);
            var adorner = new DragAdorner(adornedElement, draggedElement, adornerLayer);
            adornerLayer?.Add(adorner);
            return adorner;
        }

        public void RemoveSelf()
        {
            _adornerLayer?.Remove(this);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            drawingContext.DrawRectangle(_brush, null, new Rect(new Point(_location.X, _location.Y + _offsetTop), _size));
        }
    }
}
