/*
 * Sends image menu actions to the shared image commands of the common command mediator, and reads
 * their enable state from those same commands, so it keeps no enable flags of its own. The three
 * toggle actions take a nullable check state, skip null, and pass the value on as a number. Each
 * navigation raises the rotate and flip callbacks so listeners query again; the lens, aberration
 * and defringe checks have no callback here. The constructor subscribes and fetches the mediator
 * that every other method needs.
 */
using Common.Core;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using static Common.Infrastructure.Events.ExportEvents;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Enums;
using Common.Localizer;
using Common.Plugin;
using Prism.Events;
using System;
using Common.Infrastructure.Mediators;

namespace Sydalin.TopMenu.Models
{
    public class ImageMenuModel
    {
        #region Private Fileds
        protected readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Set in Init during construction; all actions and checks go through it.
        /// </summary>
        private ICommonCommandMediatorContainer _mediatorContainer;
        #endregion //Private Fileds

        #region Public Properties
        /// <summary>
        /// Callbacks without a value, raised only on navigation; a listener re-reads the matching
        /// Get method.
        /// </summary>
        public Action CanRotateCWChanged { get; set; }
        public Action CanRotateCCWChanged { get; set; }
        public Action CanFlipHorizontalChanged { get; set; }
        public Action CanFlipVerticalChanged { get; set; }
        #endregion //Public Properties

        #region Constructors

        public ImageMenuModel()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            Init();
        }

        #endregion //Constructors

        #region Public Methods

        public void RotateCW()
        {
            // Clockwise maps to the RotateRight command; the counter-clockwise method below maps
            // to RotateLeft.
            _mediatorContainer.ImageCommands.RotateRight.Execute();
        }

        public void RotateCCW()
        {
            _mediatorContainer.ImageCommands.RotateLeft.Execute();
        }

        public void FlipVertical()
        {
            _mediatorContainer.ImageCommands.FlipVertical.Execute();
        }

        public bool GetCanFlipVertical()
        {
            return _mediatorContainer.ImageCommands.FlipVertical.CanExecute();
        }

        public void FlipHorizontal()
        {
            _mediatorContainer.ImageCommands.FlipHorizontal.Execute();
        }

        public bool GetCanFlipHorizontal()
        {
            return _mediatorContainer.ImageCommands.FlipHorizontal.CanExecute();
        }

        public bool GetCanRotateCW()
        {
            return _mediatorContainer.ImageCommands.RotateRight.CanExecute();
        }

        public bool GetCanRotateCCW()
        {
            return _mediatorContainer.ImageCommands.RotateLeft.CanExecute();
        }

        /// <summary>
        /// A null state is ignored; true is sent as 1.0 and false as 0.0 to the command.
        /// </summary>
        public void FixLensDistortion(bool? isChecked)
        {
            if (isChecked.HasValue)
            {
                var toBool = Convert.ToDouble(isChecked);
                _mediatorContainer.ImageCommands.FixLensDistortion.Execute(toBool);
            }
        }

        public bool GetCanFixLensDistortion()
        {
            return _mediatorContainer.ImageCommands.FixLensDistortion.CanExecute();
        }

        /// <summary>
        /// Same conversion as FixLensDistortion: null skips, true sends 1.0, false sends 0.0.
        /// </summary>
        public void RemoveChromaticAberration(bool? isChecked)
        {
            if (isChecked.HasValue)
            {
                var toBool = Convert.ToDouble(isChecked);
                _mediatorContainer.ImageCommands.RemoveChromaticAberration.Execute(toBool);
            }
        }

        public bool GetCanRemoveChromaticAberration()
        {
            return _mediatorContainer.ImageCommands.RemoveChromaticAberration.CanExecute();
        }

        /// <summary>
        /// Same conversion again, applied to the Defringe command.
        /// </summary>
        public void Defringe(bool? isChecked)
        {
            if (isChecked.HasValue)
            {
                var toBool = Convert.ToDouble(isChecked);
                _mediatorContainer.ImageCommands.Defringe.Execute(toBool);
            }
        }

        public bool GetCanDefringe()
        {
            return _mediatorContainer.ImageCommands.Defringe.CanExecute();
        }

        private void Init()
        {
            _eventAggregator.GetEvent<NavigationToModuleEvent>()
                .Subscribe(OnNavigationToModuleChanged, ThreadOption.UIThread);

            _mediatorContainer = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
        }

        #endregion //Public Methods

        #region Private Methods

        /// <summary>
        /// The module argument is not used; every navigation refreshes all four rotate and flip
        /// states.
        /// </summary>
        private void OnNavigationToModuleChanged(NavigationToViewEnum module)
        {
            CanRotateCWChanged?.Invoke();
            CanRotateCCWChanged?.Invoke();
            CanFlipHorizontalChanged?.Invoke();
            CanFlipVerticalChanged?.Invoke();
        }

        #endregion //Private Methods

    }
}
