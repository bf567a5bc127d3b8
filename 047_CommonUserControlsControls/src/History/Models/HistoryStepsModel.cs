/*
 * Connects the application's history events and its shared history commands to whatever listens on
 * this model. Init runs from the constructor and subscribes to the step-list and current-step
 * events on the UI thread. Each payload is forwarded to the matching public Action field, so a
 * listener must attach to those fields to receive updates. Undo and redo calls, and their
 * can-execute checks, pass straight to the history command manager from the shared mediator
 * container. A separate check blocks undo and redo while certain modules are active.
 */
using Common.Core.Events.HistoryEvents;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Mediators.Abstract;
using Prism.Events;
using System;
using System.Collections.Generic;

namespace Common.UserControls.Controls.History.Models
{
    public class HistoryStepsModel
    {
        protected IEventAggregator _eventAggregator;
        private ICommonCommandMediatorContainer _mediatorContainer;
        private HistoryCommandManager _historyCommands;

        #region Action

        public Action<IEnumerable<IHistoryStepInfo>> HistoryStepsListChanged;
        public Action<string> HistoryCurrentStepChanged;

        public Action HistoryCanExecuteAction;

        public Action ResetHistoryCanExecuteAction;
        public Action UndoCanExecuteAction;
        public Action RedoCanExecuteAction;
        #endregion

        public HistoryStepsModel()
        {
            Init();
        }

        public void UndoExecute()
        {
            _historyCommands.Undo.Execute();
        }

        public bool UndoCanExecute()
        {
            return _historyCommands.Undo.CanExecute();
        }

        public void RedoExecute()
        {
            _historyCommands.Redo.Execute();
        }

        public bool RedoCanExecute()
        {
            return _historyCommands.Redo.CanExecute();
        }

        /// <summary>
        /// Returns false while the current navigation module is Effects, Paint, Mask or Webp, and
        /// true for any other module.
        /// </summary>
        public bool CanExecuteUndoRedoHistory()
        {
            bool _isPossibleCanExecute = true;

            var _currentModule = NavigationManager.Instance.GetCurrentModule();

            if (_currentModule == NavigationToViewEnum.Effects || 
                _currentModule == NavigationToViewEnum.Paint || 
                _currentModule == NavigationToViewEnum.Mask ||
                _currentModule == NavigationToViewEnum.Webp)
            {
                _isPossibleCanExecute = false;
            }
            
            return _isPossibleCanExecute;
        }

        private void Init()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            // Passing false makes Prism hold these subscriptions weakly, so the model receives
            // events only while something else, such as its view model, keeps it referenced.
            _eventAggregator.GetEvent<CurrentStepChanged>().Subscribe(OnHistoryCurrentStepChanged, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<StepsChanged>().Subscribe(OnHistoryStepsChanged, ThreadOption.UIThread, false);

            _mediatorContainer = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
            // The Undo and Redo members above depend on this field, which is set only here.
            _historyCommands = _mediatorContainer.HistoryCommands;
        }

        private void OnHistoryCurrentStepChanged(string historyFileName)
        {
            RaiseHistoryCurrentStepChanged(historyFileName);
        }

        private void OnHistoryStepsChanged(IEnumerable<IHistoryStepInfo> listHistorySteps)
        {
            RaiseHistoryStepsListChanged(listHistorySteps);
        }

        private void RaiseHistoryStepsListChanged(IEnumerable<IHistoryStepInfo> list)
        {
            HistoryStepsListChanged?.Invoke(list);
        }

        private void RaiseHistoryCurrentStepChanged(string fileName)
        {
            HistoryCurrentStepChanged?.Invoke(fileName);
        }
    }
}
