/*
 * Toggles the SetOrientation navigation mode and signals when it is left. The active state is
 * queried from NavigationManager on each read, not cached. SetOrientation navigates to None when
 * the mode is on. Otherwise it enters the mode, pumps pending messages and publishes
 * SetOrientationModeChanged carrying the layer and filter. The constructor hooks layer-change and
 * navigation events on the UI thread through the shared Prism aggregator.
 * SetOrientationModeSwitchedOff is raised for every layer change and for navigation to any view
 * other than SetOrientation.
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
    public class SetOrientationModeSwitcherModel
    {
        #region Data

        private readonly Prism.Events.IEventAggregator _eventAggregator;

        #endregion

        #region Events

        public event Action SetOrientationModeSwitchedOff;

        #endregion

        #region Properties

        public bool IsSetOrientationMode
        {
            get
            {
                var navigationManager = NavigationManager.Instance;

                return navigationManager.IsCurrentModule(NavigationToViewEnum.SetOrientation);
            }
        }

        #endregion

        #region Constructor

        public SetOrientationModeSwitcherModel(ILayer layer, IFilterDTO filter)
        {
            // The aggregator is taken from the EventContainer singleton, the same one other
            // publishers use.
            _eventAggregator = EventContainer.EventInstance.EventAggregator;

            Init();
        }

        #endregion

        #region Public

        public void SetOrientation(ILayer layer, IFilterDTO filter)
        {
            if (IsSetOrientationMode)
            {
                NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.None);
            }
            else
            {
                NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.SetOrientation);

                //Чтобы успел отработать рендеринг
                Application.DoEvents();

                // Only entering the mode publishes SetOrientationModeChanged. Leaving it relies on
                // navigation events to reach listeners.
                RaiseSetOrientationModeChanged(layer, filter);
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
            // This is raised for every layer change, even when the mode is not active.
            SetOrientationModeSwitchedOff?.Invoke();
        }

        private void OnNavigationToModuleChanged(NavigationToViewEnum view)
        {
            // Navigation into SetOrientation is not treated as switching off.
            if (view != NavigationToViewEnum.SetOrientation)
            {
                SetOrientationModeSwitchedOff?.Invoke();
            }
        }

        private void RaiseSetOrientationModeChanged(ILayer layer, IFilterDTO filter)
        {
            var parameters = new SetOrientationModeChangedParameters(layer, filter);
            _eventAggregator.GetEvent<SetOrientationModeChanged>().Publish(parameters);
        }

        #endregion
    }
}
