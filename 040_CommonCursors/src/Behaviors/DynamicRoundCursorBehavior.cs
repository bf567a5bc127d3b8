/*
 * Draws a round cursor for the attached element and keeps it current. Attaching subscribes to
 * IsEnabledChanged and draws once; after that, a change to any of the three dependency properties
 * or to IsEnabled goes through UpdateCursor, which does nothing until an element is attached. An
 * enabled element gets an outer circle, plus an inner circle and a centre mark unless HotspotIcon
 * is OuterCircleOnly, while a disabled one gets the stock No cursor. Each update builds a new
 * cursor from a fresh drawing.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Common.Cursors.Enums;
using Common.Cursors.Management;

namespace Common.Cursors.Behaviors
{
    /// <summary>
    /// A round cursor with the given radius and softness and a mark at its centre; a disabled
    /// element shows the "not allowed" cursor instead.
    /// </summary>
    public class DynamicRoundCursorBehavior : System.Windows.Interactivity.Behavior<FrameworkElement>
    {
        /// <summary>
        /// Defaults to 10 and, like the other two properties, rebuilds the cursor on every change.
        /// </summary>
        public static readonly DependencyProperty CursorRadiusProperty =
            DependencyProperty.Register(nameof(CursorRadius), typeof(double), typeof(DynamicRoundCursorBehavior),
                new PropertyMetadata(10.0, OnCursorPropertyChanged));

        public static readonly DependencyProperty SoftnessProperty =
            DependencyProperty.Register(nameof(Softness), typeof(double), typeof(DynamicRoundCursorBehavior),
                new PropertyMetadata(0.0, OnCursorPropertyChanged));

        public static readonly DependencyProperty HotspotIconProperty =
            DependencyProperty.Register(nameof(HotspotIcon), typeof(HotspotType), typeof(DynamicRoundCursorBehavior),
                new PropertyMetadata(HotspotType.Plus, OnCursorPropertyChanged));

        public double CursorRadius
        {
            get => (double)this.GetValue(CursorRadiusProperty);
            set => this.SetValue(CursorRadiusProperty, value);
        }

        public double Softness
        {
            get => (double)this.GetValue(SoftnessProperty);
            set => this.SetValue(SoftnessProperty, value);
        }

        public HotspotType HotspotIcon
        {
            get => (HotspotType)this.GetValue(HotspotIconProperty);
            set => this.SetValue(HotspotIconProperty, value);
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.IsEnabledChanged += this.OnIsEnabledChanged;
            // Draws the initial cursor from the property values already set.
            this.UpdateCursor();
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            if (this.AssociatedObject != null)
            {
                this.AssociatedObject.IsEnabledChanged -= this.OnIsEnabledChanged;
            }
        }

        /// <summary>
        /// An overridable choice between the drawn cursor and the No cursor, so a subclass can
        /// change what a disabled element shows.
        /// </summary>
        protected virtual void SetCursor(bool isEnabled, double radius, double softness, HotspotType hotspotIcon)
        {
            if (isEnabled)
            {
                this.SetCursor(this.AssociatedObject, radius, softness, hotspotIcon);
            }
            else
            {
                this.AssociatedObject.Cursor = System.Windows.Input.Cursors.No;
            }
        }

        /// <summary>
        /// Layers the circles and the mark into one DrawingGroup. CreateCursorFromDrawing gets no
        /// hot spot, so the drawing's origin becomes the hot spot. A null element leaves everything
        /// unchanged.
        /// </summary>
        protected void SetCursor(FrameworkElement element, double radius, double softness, HotspotType hotspotIcon)
        {
            if (element == null)
            {
                return;
            }

            var drawingGroup = new DrawingGroup();
            drawingGroup.Children.Add(GeometryHotspotGenerator.GetExternalСircle(radius));
            if (hotspotIcon != HotspotType.OuterCircleOnly)
            {
                drawingGroup.Children.Add(GeometryHotspotGenerator.GetInternalСircle(radius, softness));
                drawingGroup.Children.Add(GetHotspotDrawing(hotspotIcon, radius));
            }

            element.Cursor = CustomCursor.CreateCursorFromDrawing(drawingGroup);
        }

        private static Drawing GetHotspotDrawing(HotspotType hotspotIcon, double radius)
        {
            switch (hotspotIcon)
            {
                case HotspotType.HorizontalSplitter:
                    return GeometryHotspotGenerator.GetSplitter();
                case HotspotType.Minus:
                    return GeometryHotspotGenerator.GetMinus();
                // Math.Round sends halves to the even number. Radius 10 gives 20 and the even
                // cross. Radius 10.3 gives 20.6, rounded to 21, and the odd cross. Radius 10.25
                // gives 20.5, rounded to 20, and the even cross.
                default:
                    // The cross whose middle falls on the pixel grid of the circle's diameter.
                    return (int)System.Math.Round(radius * 2) % 2 == 0
                        ? GeometryHotspotGenerator.GetEvenPlus()
                        : GeometryHotspotGenerator.GetOddPlus();
            }
        }

        private static void OnCursorPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DynamicRoundCursorBehavior)d).UpdateCursor();
        }

        private void OnIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            this.UpdateCursor();
        }

        private void UpdateCursor()
        {
            // A property set before attaching arrives here with no element and is ignored;
            // OnAttached later draws it.
            if (this.AssociatedObject != null)
            {
                this.SetCursor(this.AssociatedObject.IsEnabled, this.CursorRadius, this.Softness, this.HotspotIcon);
            }
        }
    }
}
