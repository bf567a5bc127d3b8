/*
 * Toggles the PlaceCenter navigation mode and reports when it ends. Whether the mode is active is
 * read from NavigationManager each time, not stored. SwitchPlaceCenterMode leaves the mode if it
 * is active. Otherwise it navigates into the mode, pumps pending messages and publishes
 * PlaceCenterModeChanged with the layer and filter. On construction it subscribes through the
 * shared Prism event aggregator, on the UI thread, to layer changes and navigation. It raises
 * PlaceCenterModeSwitchedOff on any layer change or any navigation to another view.
 */
using System;
using System.Windows.Forms;
using Common.Core;
using Common.Core.DataModels.Filters;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Logics;

namespace Common.Filters.Models
{
    public class PlaceCenterModeSwitcherModel
    {
        #region Data

        private readonly Prism.Events.IEventAggregator _eventAggregator;

        #endregion

        #region Events

        public event Action PlaceCenterModeSwitchedOff;

        #endregion

        #region Properties

        public bool IsPlaceCenterMode
        {
            get
            {
                var navigationManager = NavigationManager.Instance;

                return navigationManager.IsCurrentModule(NavigationToViewEnum.PlaceCenter);
            }
        }

        #endregion

        #region Constructor

        public PlaceCenterModeSwitcherModel()
        {
            // The aggregator comes from the EventContainer singleton, so publishers elsewhere
            // reach this instance's subscriptions.
            _eventAggregator = EventContainer.EventInstance.EventAggregator;

            Init();
        }

        #endregion

        #region Public

        public void SwitchPlaceCenterMode(ILayer layer, IFilterDTO filter)
        {
            if (IsPlaceCenterMode)
            {
                NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.None);
            }
            else
            {
                NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.PlaceCenter);

                //Чтобы успел отработать рендеринг
                Application.DoEvents();

                // PlaceCenterModeChanged is published only when entering the mode, after
                // navigation and message pumping. Leaving publishes nothing from here.
                RaisePlaceCenterModeChanged(layer, filter);
            }
        }

        #endregion

        #region Private

        private void Init()
        {
            _eventAggregator.GetEvent<CurrentLayerChanged>().Subscribe(OnCurrentLayerChanged, Prism.Events.ThreadOption.UIThread);
            _eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModuleChanged, Prism.Events.ThreadOption.UIThread);
        }

        private void OnCurrentLayerChanged(ILayer layer)
        {
            // This fires on every current-layer change, whether or not the mode is active, so
            // listeners must tolerate redundant notifications.
            PlaceCenterModeSwitchedOff?.Invoke();
        }

        private void OnNavigationToModuleChanged(NavigationToViewEnum view)
        {
            // Navigation to PlaceCenter itself is ignored, so only a move to a different view
            // counts as switching off.
            if (view != NavigationToViewEnum.PlaceCenter)
            {
                PlaceCenterModeSwitchedOff?.Invoke();
            }
        }

        private void RaisePlaceCenterModeChanged(ILayer layer, IFilterDTO filter)
        {
            var parameters = new PlaceCenterModeChangedParameters(layer, filter);
            _eventAggregator.GetEvent<PlaceCenterModeChanged>().Publish(parameters);
        }

        #endregion
    }
}
