/*
 * Drives the filters menu. Each of its four actions publishes a payload-less aggregator event for
 * the filters panel to handle. All enable checks share one flag, recomputed on every navigation,
 * which is true only for the listed views and only while the Layers permission is enabled.
 * Navigation and filter-group changes both raise all four callbacks, and listeners then query
 * again. Create-preset and reset-all also look at the visible filters of the current layer through
 * the container.
 */
using Common.Core.DataModels.Filters;
using Common.Core.Events.DocumentEvents;
using Common.Infrastructure.Enums;
using static Common.Infrastructure.Events.FiltersCommandEvents;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Logics;
using Sydalin.Core.Containers;
using Prism.Events;
using System;
using System.Linq;

namespace Sydalin.TopMenu.Models
{
    public class FiltersMenuModel
    {
        #region Private Fields

        protected readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Used only to reach the current document's current layer when checking for visible
        /// filters.
        /// </summary>
        protected readonly SydalinContainer _container;

        /// <summary>
        /// False until the first navigation; any view not listed, or a disabled Layers permission,
        /// makes it false.
        /// </summary>
        private bool _isCanExecuteFiltersCommand;

        #endregion //Private Fields


        #region Public Events

        /// <summary>
        /// Carry no value; listeners call the matching Get method after one fires.
        /// </summary>
        public Action CanExecuteResetAllCommand;
        public Action CanExecuteCollapseAllCommand;
        public Action CanExecuteExpandAllCommand;
        public Action CanExecuteCreatePresetCommand;

        #endregion //Public Events

        #region Constructors

        public FiltersMenuModel(SydalinContainer container)
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            _container = container;
            Init();
        }

        #endregion //Constructors

        #region Private Methods

        /// <summary>
        /// Nothing is raised at construction, so the flag stays false and the callbacks stay silent
        /// until a navigation arrives.
        /// </summary>
        private void Init()
        {
            _eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModuleChanged, ThreadOption.UIThread);
            _eventAggregator.GetEvent<FiltersGroupChanged>().Subscribe(OnFiltersGroupChanged, ThreadOption.UIThread);
        }

        public void CreatePreset()
        {
            // Publishes without checking GetCanCreatePreset itself; callers use the Get method for
            // the enable state.
            _eventAggregator.GetEvent<CreateNewPreset>().Publish();
        }
        public void CollapseAll()
        {
            _eventAggregator.GetEvent<CollapseAll>().Publish();
        }
        public void ResetAll()
        {
            _eventAggregator.GetEvent<ResetAll>().Publish();
        }
        public void ExpandAll()
        {
            _eventAggregator.GetEvent<ExpandAll>().Publish();
        }

        public bool GetCanExecuteFiltersCommand()
        {
            return _isCanExecuteFiltersCommand;
        }

        /// <summary>
        /// For example, Gallery with the Layers permission off gives false, and Filters with it on
        /// gives true.
        /// </summary>
        private void OnNavigationToModuleChanged(NavigationToViewEnum mode)
        {
            _isCanExecuteFiltersCommand = false;
            switch (mode)
            {
                case NavigationToViewEnum.Preview:
                case NavigationToViewEnum.Layers:
                case NavigationToViewEnum.Mask:
                case NavigationToViewEnum.Filters:
                case NavigationToViewEnum.Geometry:
                case NavigationToViewEnum.PreviousFile:
                case NavigationToViewEnum.NextFile:
                case NavigationToViewEnum.Gallery:
                case NavigationToViewEnum.Raw:
                case NavigationToViewEnum.Erase:
                    // The permission is read only at navigation time, so a later change takes
                    // effect on the next navigation.
                    _isCanExecuteFiltersCommand = ApplicationHelper.Instance.IsEnabled(PermissionEnum.Layers);
                    break;
                default:
                    break;
            }
            RaaiseCanExecuteCommand();
        }

        /// <summary>
        /// The parameters are ignored; a change of the filter group can change the visible-filter
        /// count, so all four callbacks fire.
        /// </summary>
        private void OnFiltersGroupChanged(FiltersGroupChangedParameters obj)
        {
            RaaiseCanExecuteCommand();
        }

        private void RaaiseCanExecuteCommand()
        {
            CanExecuteCreatePresetCommand?.Invoke();
            CanExecuteCollapseAllCommand?.Invoke();
            CanExecuteResetAllCommand?.Invoke();
            CanExecuteExpandAllCommand?.Invoke();
        }

        /// <summary>
        /// True only when the current layer of the open document has at least one filter that is
        /// not hidden.
        /// </summary>
        public bool GetCanCreatePreset()
        {
            // With no document the chain yields null and the comparison gives false. A layer whose
            // filters are all hidden also gives false.
            if (_isCanExecuteFiltersCommand)
                return _container.CurrentImageDocument?.CurrentLayer.FiltersGroup.Filters
                    .Where(x => !x.IsHidden)
                    .Any() == true;

            return false;
        }

        /// <summary>
        /// Depends only on the flag; unlike reset and create-preset, it does not look at the
        /// layer's filters.
        /// </summary>
        public bool GetCanCollapseAll()
        {
            return _isCanExecuteFiltersCommand;
        }

        public bool GetCanExpandeAll()
        {
            return _isCanExecuteFiltersCommand;
        }

        public bool GetCanResetAll()
        {
            // Same rule as GetCanCreatePreset: the flag must be set and at least one filter must
            // be visible.
            if (_isCanExecuteFiltersCommand)
                return _container.CurrentImageDocument?.CurrentLayer.FiltersGroup
                    .Filters
                    .Where(x => !x.IsHidden)
                    .Any() == true;

            return false;
        }

        #endregion //Private Methods

    }
}
