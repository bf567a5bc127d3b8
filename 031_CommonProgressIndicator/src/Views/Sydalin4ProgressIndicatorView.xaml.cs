/*
 * Binds a new ProgressIndicatorViewModel like the other indicator views, and keeps it in a field
 * so rendering can read its visibility. It also defines two routed events, Enabled and Disabled.
 * On each render, one of them is raised on the "PART_Track" rectangle of the ProgressBar template,
 * chosen by the view model's IsVisible. Because both events use Direct routing, only handlers
 * attached to that rectangle itself receive them.
 */
using Common.ProgressIndicator.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Common.ProgressIndicator.Views
{
    public partial class Sydalin4ProgressIndicatorView : UserControl
    {
        /// <summary>
        /// Direct routing means the event does not bubble or tunnel, so listeners must be attached
        /// to the exact element that raises it.
        /// </summary>
        public static readonly RoutedEvent EnabledEvent = EventManager.RegisterRoutedEvent(
            "Enabled",
            RoutingStrategy.Direct,
            typeof(RoutedEventHandler),
            typeof(Sydalin4ProgressIndicatorView));

        public event RoutedEventHandler Enabled
        {
            add { AddHandler(EnabledEvent, value); }
            remove { RemoveHandler(EnabledEvent, value); }
        }

        public static readonly RoutedEvent DisabledEvent = EventManager.RegisterRoutedEvent(
            "Disabled",
            RoutingStrategy.Direct,
            typeof(RoutedEventHandler),
            typeof(Sydalin4ProgressIndicatorView));

        public event RoutedEventHandler Disabled
        {
            add { AddHandler(DisabledEvent, value); }
            remove { RemoveHandler(DisabledEvent, value); }
        }

        private ProgressIndicatorViewModel _viewModel;

        public Sydalin4ProgressIndicatorView()
        {
            InitializeComponent();
            LoadDataContext();
        }

        private void LoadDataContext()
        {
            _viewModel = new ProgressIndicatorViewModel();
            this.DataContext = _viewModel;
        }

        private void RaiseEnabledEvent(Rectangle rectangle)
        {
            RoutedEventArgs args = new RoutedEventArgs(EnabledEvent);
            rectangle.RaiseEvent(args);
        }

        private void RaiseDisabledEvent(Rectangle rectangle)
        {
            RoutedEventArgs args = new RoutedEventArgs(DisabledEvent);
            rectangle.RaiseEvent(args);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            // FindName returns nothing until the template is applied, or if the template has no
            // such part, and in that case no event is raised.
            Rectangle part = ProgressBar.Template.FindName("PART_Track", ProgressBar) as Rectangle;
            if (part == null)
            {
                return;
            }

            // The event is raised on every render, not only when visibility changes, so handlers
            // may run repeatedly for the same state.
            if (_viewModel.IsVisible)
            {
                RaiseEnabledEvent(part);
            }
            else
            {
                RaiseDisabledEvent(part);
            }
        }
    }
}
