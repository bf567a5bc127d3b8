/*
 * Keeps the history list, its selection and the current step in line with the history model, and
 * supplies can-execute checks to the shared history commands. The model's list and current-step
 * notifications replace the list and select the step whose Guid matches the stored current id,
 * whichever notification arrives first. Each notification then refreshes the reset command. Undo,
 * redo and save on the shared mediator container take their can-execute checks from here, and
 * HistoryStepCommand passes the selected step's Guid to the shared HistoryStep command.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.MVVM;
using Common.UserControls.Controls.History.Models;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Common.UserControls.Controls.History.ViewModel
{
    public class HistoryStepsViewModel : ObservableItem
    {
        private readonly HistoryStepsModel _historyStepsModel;
        private ObservableCollection<IHistoryStepInfo> _historyStepsList;
        private IHistoryStepInfo _selectedHistoryStep;
        private string _actualStepInHistory;
        private ICommonCommandMediatorContainer _mediatorContainer;

        #region Property

        public ObservableCollection<IHistoryStepInfo> HistoryStepsList
        {
            get => _historyStepsList;
            set
            {
                // Both setters compare references and raise PropertyChanged only for a different
                // object.
                if (_historyStepsList == value) return;
                _historyStepsList = value;
                RaisePropertyChanged(nameof(HistoryStepsList));
            }
        }

        public IHistoryStepInfo SelectedHistoryStep
        {
            get => _selectedHistoryStep;
            set
            {
                if (_selectedHistoryStep == value) return;
                _selectedHistoryStep = value;
                RaisePropertyChanged(nameof(SelectedHistoryStep));
            }
        }

        #endregion

        #region Commands

        private DelegateCommand _resetHistoryCommand;
        private DelegateCommand _historyStepCommand;

        public DelegateCommand HistoryStepCommand
        {
            get
            {
                return _historyStepCommand ?? (_historyStepCommand = new DelegateCommand(HistoryStepCommandExecute));
            }
        }

        public DelegateCommand ResetHistoryCommand
        {
            get
            {
                // Both commands are created on first access and then reused. The reset command's
                // enablement is re-evaluated only when RaiseCanExecuteChanged is called, which
                // RaiseCanExecuteHistoryCommand does and which is also handed to the model as
                // ResetHistoryCanExecuteAction.
                return _resetHistoryCommand ?? (_resetHistoryCommand = new DelegateCommand(ResetHistoryCommandExecute,
                           ResetHistoryCommandCanExecute));
            }
        }

        public void ResetHistoryCommandExecute()
        {
            // Only moves the selection to the last step. It relies on the can-execute check,
            // because with a null or empty list this indexing throws.
            SelectedHistoryStep = HistoryStepsList[HistoryStepsList.Count - 1];
        }

        public bool HistoryCommandCanExecute()
        {
            return HistoryStepsList?.Count > 1 && _historyStepsModel.CanExecuteUndoRedoHistory();
        }

        public bool ResetHistoryCommandCanExecute()
        {
            // Enabled when the list has steps and the selection is not the last step.
            return HistoryStepsList != null && HistoryStepsList.Count > 0 && SelectedHistoryStep != HistoryStepsList[HistoryStepsList.Count - 1];
        }

        public void HistoryStepCommandExecute()
        {
            // Does nothing without a selection, or when the selected step's Guid equals the id
            // last reported by the current-step event.
            if (SelectedHistoryStep == null || _actualStepInHistory == SelectedHistoryStep.Guid)
                return;

            try
            {
                // An OperationCanceledException from the shared command is swallowed, so a
                // cancelled step change does not escape the command.
                _mediatorContainer.HistoryCommands.HistoryStep.Execute(SelectedHistoryStep.Guid);
            }
            catch (OperationCanceledException)
            {
            }
        }

        #endregion  

        public HistoryStepsViewModel(HistoryStepsModel model = null)
        {
            // Holding the model here keeps it referenced, which keeps its weakly held event
            // subscriptions alive.
            _historyStepsModel = model ?? new HistoryStepsModel();

            Init();
        }

        private void Init()
        {
            _historyStepsModel.ResetHistoryCanExecuteAction = ResetHistoryCommand.RaiseCanExecuteChanged;

            _historyStepsModel.HistoryStepsListChanged += HistoryStepsListChanged;
            _historyStepsModel.HistoryCurrentStepChanged += HistoryCurrentStepChanged;

            _mediatorContainer = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();

            // These are shared command instances, so wherever undo, redo and save are used, their
            // enablement follows this list and selection; save uses the undo check.
            _mediatorContainer.HistoryCommands.Redo.FunctionCanExecute = RedoCommandCanExecute;
            _mediatorContainer.HistoryCommands.Undo.FunctionCanExecute = UndoCommandCanExecute;
            _mediatorContainer.FilesCommands.Save.FunctionCanExecute = UndoCommandCanExecute;
        }

        private void HistoryCurrentStepChanged(string id)
        {
            // The id is stored even when the list doesn't contain it yet, so a list arriving later
            // can still select the current step in HistoryStepsListChanged.
            _actualStepInHistory = id;

            var _actualHistoryStepItem = HistoryStepsList?.FirstOrDefault(x => x.Guid == id);

            if (_actualHistoryStepItem != null)
            {
                SelectedHistoryStep = _actualHistoryStepItem;
            }

            RaiseCanExecuteHistoryCommand();
        }

        private void HistoryStepsListChanged(IEnumerable<IHistoryStepInfo> list)
        {
            // Each update replaces the whole collection. If the stored current id is missing from
            // the new list, the previous selection object stays selected.
            HistoryStepsList = new ObservableCollection<IHistoryStepInfo>(list);

            var _actualHistoryStepItem = HistoryStepsList.FirstOrDefault(x => x.Guid == _actualStepInHistory);

            if (_actualHistoryStepItem != null)
            {
                SelectedHistoryStep = _actualHistoryStepItem;
            }

            RaiseCanExecuteHistoryCommand();
        }

        private void RaiseCanExecuteHistoryCommand()
        {
            ResetHistoryCommand.RaiseCanExecuteChanged();
        }

        private bool UndoCommandCanExecute()
        {
            bool _isPossibleExecute = false;

            if (HistoryStepsList != null)
            {
                // Undo is allowed unless the selection is the last item. With 3 steps and index 1
                // selected, 1 != 2 gives true. An empty list gives -1 == -1, so false.
                _isPossibleExecute = HistoryStepsList.IndexOf(SelectedHistoryStep) != HistoryStepsList.Count - 1 && _historyStepsModel.CanExecuteUndoRedoHistory();
            }

            return _isPossibleExecute;
        }

        private bool RedoCommandCanExecute()
        {
            bool _isPossibleExecute = false;

            if (HistoryStepsList != null)
            {
                // Redo is allowed unless the selection is the first item, so selecting index 0
                // gives false. A selection missing from the list has index -1 and passes this part
                // of the check.
                _isPossibleExecute = HistoryStepsList.IndexOf(SelectedHistoryStep) != 0 && _historyStepsModel.CanExecuteUndoRedoHistory();
            }

            return _isPossibleExecute;
        }
    }
}
