/*
 * Backs the mask menu by running the fill, copy and paste mask commands of the shared mediator.
 * Each enable check combines a local flag with the command's own CanExecute. The flag is
 * recomputed on every navigation and is true only for the listed views while the Layers permission
 * is enabled. Navigation and current-layer changes raise one callback, after which listeners call
 * the Get methods again. The actions do not check the flag themselves.
 */
using Common.Core;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Mediators;
using Prism.Events;
using System;

namespace Sydalin.TopMenu.Models
{
    public class MaskMenuModel
    {
        #region Private Fileds

        protected readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// False until the first navigation, and after any navigation to a view that is not listed.
        /// </summary>
        private bool _isEnabledMask;
        private ICommonCommandMediatorContainer _mediatorContainer;

        #endregion //Private Fileds

        #region Public Events

        /// <summary>
        /// Shared by all three Get methods and carries no value.
        /// </summary>
        public Action EnabledMaskChanged;

        #endregion //Public Events

        #region Constructors

        public MaskMenuModel()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            Init();
        }

        #endregion //Constructors

        #region Public Methods

        public void FillMask()
        {
            _mediatorContainer.MaskCommands.FillMask.Execute();
        }

        public void CopyMask()
        {
            _mediatorContainer.MaskCommands.CopyMask.Execute();
        }

        public void PasteMask()
        {
            _mediatorContainer.MaskCommands.PasteMask.Execute();
        }

        /// <summary>
        /// Asks the command, which can run while no predicate is set.
        /// </summary>
        public bool GetCanFillMask()
        {
            // The flag is tested first, so a disabled menu never asks the command.
            return _isEnabledMask && _mediatorContainer.MaskCommands.FillMask.CanExecute();
        }

        public bool GetCanCopyMask()
        {
            return _isEnabledMask && _mediatorContainer.MaskCommands.CopyMask.CanExecute();
        }

        public bool GetCanPasteMask()
        {
            return _isEnabledMask && _mediatorContainer.MaskCommands.PasteMask.CanExecute();
        }

        #endregion //Public Methods

        #region Private Methods

        /// <summary>
        /// Clears the flag and fetches the mediator before subscribing to navigation and layer
        /// changes.
        /// </summary>
        private void Init()
        {
            _isEnabledMask = false;
            _mediatorContainer = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
            _eventAggregator.GetEvent<NavigationToModuleEvent>()
                .Subscribe(OnNavigationToModuleChanged, ThreadOption.UIThread);
            _eventAggregator.GetEvent<CurrentLayerChanged>()
                .Subscribe(OnCurrentLayerChanged, ThreadOption.UIThread);
        }

        /// <summary>
        /// The layer is not used; only the command-side state can change here, so listeners
        /// re-query.
        /// </summary>
        private void OnCurrentLayerChanged(ILayer layer)
        {
            EnabledMaskChanged?.Invoke();
        }

        /// <summary>
        /// For example, Texture gives false, and Gallery with the Layers permission on gives true.
        /// </summary>
        private void OnNavigationToModuleChanged(NavigationToViewEnum module)
        {
            _isEnabledMask = false;
            switch (module)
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
                    _isEnabledMask = ApplicationHelper.Instance.IsEnabled(PermissionEnum.Layers);
                    break;
                default:
                    break;
            }

            EnabledMaskChanged?.Invoke();
        }

        #endregion //Private Methods
    }
}
