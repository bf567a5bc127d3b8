using System.Windows;
using System.Windows.Controls;
using Common.Core.Helpers;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Logics;
using Prism.Events;
using Sydalin4.TopToolBar.ViewModels;
using static Common.Infrastructure.Events.PopupEvents;

namespace Sydalin4.TopToolBar.Views
{
    public partial class TopToolbarView : UserControl
    {
        /// <summary>
        /// Creates the named toggle, radio and popup parts declared in the XAML. The share popup
        /// (049's SelectActionView, which the share button has published) opens under the share
        /// button; a choice in it or a click elsewhere closes it, and the toolbar is told so.
        /// </summary>
        public TopToolbarView()
        {
            InitializeComponent();
            IEventAggregator eventAggregator = EventContainer.EventInstance.EventAggregator;
            eventAggregator.GetEvent<PopupEnableChangedEvent>().Subscribe(OnPopupEnableChanged, ThreadOption.UIThread);
            eventAggregator.GetEvent<PopupActionSelectedEvent>().Subscribe(OnPopupActionSelected, ThreadOption.UIThread);
            SharePopup.Closed += (sender, args) => eventAggregator.GetEvent<PopupEnableChangedEvent>().Publish(null);
        }

        private void OnPopupEnableChanged(IEffectPopupControl control)
        {
            SharePopup.Child = control as UIElement;
            SharePopup.IsOpen = control != null;
        }

        private void OnPopupActionSelected(bool isSelected)
        {
            SharePopup.IsOpen = false;
        }

        /// <summary>
        /// A value picked in the open zoom list is applied at once; a selection the view model sets
        /// itself (the scale shown now) is not applied again.
        /// </summary>
        private void OnZoomSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var viewModel = (TopToolbarViewModel)DataContext;
            if (ZoomPopup.IsOpen && viewModel.ZoomCommand.CanExecute())
            {
                viewModel.ZoomCommand.Execute();
            }
        }
    }
}
