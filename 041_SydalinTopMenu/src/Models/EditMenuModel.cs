/*
 * Tracks whether the edit menu's undo and redo entries may run, and sends them to the history
 * service of the container's current image document. A gate flag is recomputed on each navigation
 * and allows stepping only for a fixed set of views. The Get methods combine that gate with the
 * document's own undo or redo check. Navigation raises only the undo callback, while a history
 * step change raises both, and a listener then calls the Get methods again. Both subscriptions are
 * made in the constructor through the shared Prism aggregator, with delivery on the UI thread.
 */
using System;
using Common.Core.Events.HistoryEvents;
using Common.Core.Models;
using Common.Core.Models.Files;
using static Common.Infrastructure.Events.ExportEvents;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Logics;
using Sydalin.Core.Containers;
using Prism.Events;
using Common.Infrastructure.Enums;
using Sydalin.Core.Documents;

namespace Sydalin.TopMenu.Models
{
    public class EditMenuModel
    {
        #region Private Fields

        /// <summary>
        /// Taken from the global event container rather than passed in; this class only uses it to
        /// subscribe.
        /// </summary>
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Gate for undo and redo: true only after navigating to one of the seven views listed in
        /// OnNavigationToModuleChanged, and false before the first navigation.
        /// </summary>
        private bool _canStepInHistory;
        private readonly SydalinContainer _container;

        #endregion //Private Fields

        #region Publci Events

        /// <summary>
        /// Carries no value, so a listener reads the new state through GetCanUndoInHistory.
        /// </summary>
        public Action CanCanUndoInHistoryChanged;
        public Action CanCanRedoInHistoryChanged;

        #endregion //Publci Events

        #region Constructor

        public EditMenuModel(SydalinContainer container)
        {
            _container = container;
            _eventAggregator = Common.Infrastructure.Logics.EventContainer.EventInstance.EventAggregator;
            Init();
        }

        #endregion //Constructor

        #region Public Methods

        /// <summary>
        /// Reads the current document at call time, and does nothing if there is none. It awaits
        /// the history undo with the document, the container's DeserializeSpecific and the
        /// document's token. A cancellation ends the call quietly.
        /// </summary>
        public async void UndoInHistory()
        {
            try
            {
                var currentDocument = _container.CurrentImageDocument;
                if (currentDocument == null)
                    return;
                await currentDocument.HistoryService.UndoAsync(currentDocument, _container.DeserializeSpecific, cancellationToken: currentDocument.CancellationToken);
            }
            catch (OperationCanceledException)
            {
            }
        }

        /// <summary>
        /// False while no document is open (the gallery before an image is opened).
        /// </summary>
        public bool GetCanUndoInHistory()
        {
            // Checked first, so a view outside the allowed list reports false even when the
            // document has undo steps.
            if (!_canStepInHistory)
                return false;

            // The comparison with true turns the null from a missing document into false.
            return _container.CurrentImageDocument?.HistoryService.GetCanUndo() == true;
        }

        /// <summary>
        /// Same flow as UndoInHistory, but calls RedoAsync.
        /// </summary>
        public async void RedoInHistory()
        {
            try
            {
                var currentDocument = _container.CurrentImageDocument;
                if (currentDocument == null)
                    return;
                await currentDocument.HistoryService.RedoAsync(currentDocument, _container.DeserializeSpecific, cancellationToken: currentDocument.CancellationToken);
            }
            catch (OperationCanceledException)
            {
            }
        }

        public bool GetCanRedoInHistory()
        {
            // Same gate as GetCanUndoInHistory.
            if (!_canStepInHistory)
                return false;

            return _container.CurrentImageDocument?.HistoryService.GetCanRedo() == true;
        }

        #endregion //Public Methods

        #region Private Methods

        /// <summary>
        /// Clears the gate before subscribing, so undo and redo stay disabled until the first
        /// navigation event arrives.
        /// </summary>
        private void Init()
        {
            _canStepInHistory = false;
            // ThreadOption.UIThread makes Prism run the handler on the UI thread, so the callbacks
            // it raises reach the menu there.
            _eventAggregator.GetEvent<CurrentStepChanged>().Subscribe(OnHistoryCurrentStepChanged, ThreadOption.UIThread);
            _eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModuleChanged, ThreadOption.UIThread);
        }

        /// <summary>
        /// Starts from false and sets true only for the listed views; for example, navigating to
        /// Geometry leaves undo and redo disabled. Only the undo callback is raised here.
        /// </summary>
        private void OnNavigationToModuleChanged(NavigationToViewEnum mode)
        {
            _canStepInHistory = false;
            switch (mode)
            {
                case NavigationToViewEnum.Gallery:
                case NavigationToViewEnum.Preview:
                case NavigationToViewEnum.Layers:
                case NavigationToViewEnum.Mask:
                case NavigationToViewEnum.Filters:
                case NavigationToViewEnum.Raw:
                case NavigationToViewEnum.Erase:
                    _canStepInHistory = true;
                    break;
                default:
                    break;
            }

            CanCanUndoInHistoryChanged?.Invoke();
        }

        /// <summary>
        /// The file name is not used; any step change can alter both undo and redo, so both
        /// callbacks fire.
        /// </summary>
        private void OnHistoryCurrentStepChanged(string historyFileName)
        {
            CanCanUndoInHistoryChanged?.Invoke();
            CanCanRedoInHistoryChanged?.Invoke();
        }

        #endregion //Private Methods
    }
}
