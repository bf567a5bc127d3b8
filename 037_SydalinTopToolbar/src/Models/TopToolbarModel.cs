/*
 * Connects the top toolbar to the current image document and the render manager in both
 * directions. Toolbar requests go to the current document's ImageState or HistoryService, to
 * RenderManager.ImageState, or out as Prism events on the aggregator, and Init installs several of
 * these methods as handlers on the shared command mediator. Changes coming back from the render
 * manager and from aggregator events are relayed through the public Action fields, which the view
 * model assigns after construction. Because those fields are still null during Init, InitToolbar
 * replays the current fit scale, scale and zoom mode once they are hooked.
 */
using Common.Core.Models.Image;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using static Common.Infrastructure.Events.ExportEvents;
using static Common.Infrastructure.Events.LicenseEvents;
using static Common.Infrastructure.Events.PopupEvents;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Licensing.Models;
using Sydalin.Core.Containers;
using Sydalin.Core.Documents;
using Prism.Events;
using System;

namespace Sydalin.TopToolbar.Models
{
    public class TopToolbarModel
    {
        #region Private Fields

        /// <summary>
        /// Taken from the static EventContainer instance rather than passed to the constructor.
        /// </summary>
        protected readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Resolved in Init, where this model's methods are written into its commands'
        /// ActionExecute.
        /// </summary>
        private ICommonCommandMediatorContainer _mediatorContainer;
        private readonly SydalinContainer _sydalinManager;

        #endregion //Private Fields

        #region Public Events

        /// <summary>
        /// These are plain public delegate fields, not events: each assignment replaces the
        /// previous handler, and each raise uses ?.Invoke, so unassigned ones are silently skipped.
        /// </summary>
        public Action PopupShareClosed;
        public Action ImageCompareTrigger;
        public Action ExportFinished;
        public Action UpdateCompareState;
        public Action<bool> CompareIsStateChanged;
        public Action<bool> QuickCompareIsChanging;
        public Action<double> ZoomScaleChanged;
        public Action<double> FitToScreenScaleChanged;
        public Action<ZoomModeEnum> ZoomModeChanged;
        public Action TrialChanged;

        #endregion //Public Events

        #region Constructor

        public TopToolbarModel(SydalinContainer container)
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            _sydalinManager = container;

            // Init runs before any caller can assign the Action fields, so nothing it triggers
            // reaches the view model.
            Init();
        }

        #endregion //Constructor

        #region Public Properties

        /// <summary>
        /// Gets if is trial
        /// </summary>
        public bool IsTrial => LicenseChecker.Instance.IsTrial;

        #endregion //Public Properties

        #region Public Methods

        /// <summary>
        /// Zoom mode execute method
        /// </summary>
        /// <param name="zoomMode">Current zoom mode enum</param>
        public void ZoomModeExecute(ZoomModeEnum zoomMode)
        {
            SydalinImageDocument imageDoc = _sydalinManager.CurrentImageDocument;
            // With no open document, the zoom mode request is dropped. This path uses the
            // document's own ImageState, whereas FitToScreen and Zoom100 use
            // RenderManager.ImageState.
            if (imageDoc == null)
            {
                return;
            }
            imageDoc.ImageStorage.ImageState.ZoomModeChange(zoomMode);
        }


        /// <summary>
        /// Image compare execute method
        /// </summary>
        /// <param name="isVisible">Is compare visible</param>
        public void ImageCompareExecute(bool isVisible)
        {
            SydalinImageDocument imageDoc = _sydalinManager.CurrentImageDocument;
            if (imageDoc == null)
            {
                return;
            }
            // The document state is set before the event is published, so subscribers see the new
            // value.
            imageDoc.ImageStorage.ImageState.SetIsCompareVisible(isVisible);
            _eventAggregator.GetEvent<ImageCompareVisibilityChangedEvent>().Publish(isVisible);
        }

        public void ImageQuickCompareExecute(bool isVisible)
        {
            // Only publishes the event; no document state is touched and no null-document check is
            // made.
            _eventAggregator.GetEvent<ImageQuickCompareVisibilityChangedEvent>().Publish(isVisible);
        }

        #endregion //Public Methods

        #region Private Methods

        /// <summary>
        /// Init method
        /// </summary>
        private void Init()
        {
            // Forces compare visible on the current document at startup; with no document, nothing
            // is set or published.
            ImageCompareExecute(true);

            // ThreadOption.UIThread makes Prism run these handlers on the UI thread, so the
            // relayed Actions reach the view model there whatever thread published.
            _eventAggregator.GetEvent<PopupEnableChangedEvent>()
                .Subscribe(OnPopupEnableChangedEvent, ThreadOption.UIThread);
            _eventAggregator.GetEvent<ExportFinished>()
                .Subscribe(OnExportFinished, ThreadOption.UIThread);
            _eventAggregator.GetEvent<TrialChanged>()
                .Subscribe(OnTrialChanged, ThreadOption.UIThread);
            _eventAggregator.GetEvent<PreviewSpaceKeyDownEvent>()
                    .Subscribe(OnSpaceKeyDown, ThreadOption.UIThread);
            
            // Assigning ActionExecute overwrites any handler already installed on these mediator
            // commands.
            _mediatorContainer = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();

            _mediatorContainer.ContentCommands.ZoomOut.ActionExecute = ZoomOut;
            _mediatorContainer.ContentCommands.ZoomIn.ActionExecute = ZoomIn;
            _mediatorContainer.HistoryCommands.Undo.ActionExecute = UndoInHistory;
            _mediatorContainer.HistoryCommands.Redo.ActionExecute = RedoInHistory;
            // HistoryStep's handler receives the target step id as a string.
            _mediatorContainer.HistoryCommands.HistoryStep.ActionExecute = HistoryStepChange;
            _mediatorContainer.ContentCommands.FitToScreen.ActionExecute = FitToScreen;
            _mediatorContainer.ContentCommands.Zoom100.ActionExecute = Zoom100;

            // These handlers feed the relay Actions; InitToolbar calls the same handlers directly
            // to push the current values.
            _sydalinManager.RenderManager.ZoomModeChanged += OnZoomModeChanged;
            _sydalinManager.RenderManager.ScaleChanged += OnZoomScaleChanged;
            _sydalinManager.RenderManager.FitToScreenScaleChanged += OnFitToScreenScaleChanged;
            _sydalinManager.RenderManager.IsCompareVisibleChanged += OnIsCompareVisibleChanged;
        }
        
        /// <summary>
        /// On space key down, requests a compare state update
        /// </summary>
        private void OnSpaceKeyDown()
        {
            // Only asks the view model to refresh its compare state; nothing changes here.
            UpdateCompareState?.Invoke();
        }

        /// <summary>
        /// Show share in social popup
        /// </summary>
        /// <param name="isShow">Is show</param>
        public void ShowPopup(bool isShow)
        {
            _eventAggregator.GetEvent<PopupShareExecuteEvent>().Publish(isShow);
        }

        /// <summary>
        /// Purchase method
        /// </summary>
        public void Purchase()
        {
            _eventAggregator.GetEvent<ShowPurchase>().Publish();
        }

        /// <summary>
        /// Zoom in method
        /// </summary>
        public void ZoomIn()
        {
            // true steps the scale up and false steps it down, as ZoomOut does below.
            _sydalinManager.RenderManager.ImageState.ZoomScaleStepChange(true);
        }

        /// <summary>
        /// Zoom out method
        /// </summary>
        public void ZoomOut()
        {
            _sydalinManager.RenderManager.ImageState.ZoomScaleStepChange(false);
        }

        /// <summary>
        /// Fit to screen method
        /// </summary>
        public void FitToScreen()
        {
            _sydalinManager.RenderManager.ImageState.ZoomModeChange(ZoomModeEnum.Fit);
        }

        /// <summary>
        /// Zoom 100 method
        /// </summary>
        public void Zoom100()
        {
            _sydalinManager.RenderManager.ImageState.ZoomModeChange(ZoomModeEnum.Zoom100);
        }

        /// <summary>
        /// Zoom value changed method
        /// </summary>
        /// <param name="value">Value</param>
        public void ZoomValueChange(double value)
        {
            // Sets an absolute scale, unlike the single step of ZoomIn and ZoomOut.
            _sydalinManager.RenderManager.ImageState.ZoomScaleChange(value);
        }

        /// <summary>
        /// Redo action in history
        /// </summary>
        public async void RedoInHistory()
        {
            // Cancellation through the document's token is swallowed, so an interrupted redo ends
            // quietly. Any other exception leaves this async void method and goes to the
            // synchronization context, because callers cannot await it.
            try
            {
                SydalinImageDocument doc = _sydalinManager.CurrentImageDocument;
                if (doc == null)
                {
                    return;
                }
                // The history service receives the document, the container's DeserializeSpecific
                // to restore state, and the document's cancellation token.
                await doc.HistoryService.RedoAsync(doc, _sydalinManager.DeserializeSpecific, doc.CancellationToken);
            }
            catch (OperationCanceledException) { }
        }

        /// <summary>
        /// Undo action in history
        /// </summary>
        public async void UndoInHistory()
        {
            try
            {
                // The current document is read when the command runs, so an undo applies to
                // whichever document is active at that moment.
                SydalinImageDocument doc = _sydalinManager.CurrentImageDocument;
                if (doc == null)
                {
                    return;
                }
                await doc.HistoryService.UndoAsync(doc, _sydalinManager.DeserializeSpecific, doc.CancellationToken);
            }
            catch (OperationCanceledException) { }
        }

        /// <summary>
        /// History step change
        /// </summary>
        /// <param name="historyStepId">History step id</param>
        public async void HistoryStepChange(string historyStepId)
        {
            try
            {
                // Same flow as undo and redo, except that the target step is chosen by
                // historyStepId.
                SydalinImageDocument doc = _sydalinManager.CurrentImageDocument;
                if (doc == null)
                {
                    return;
                }
                await doc.HistoryService.ToStepAsync(doc, _sydalinManager.DeserializeSpecific, historyStepId, doc.CancellationToken);
            }
            catch (OperationCanceledException) { }
        }

        /// <summary>
        /// External export executed method
        /// </summary>
        public void ExportToPlugin()
        {
            CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().FilesCommands.ExportToPlugin.Execute();
        }

        /// <summary>
        /// Pushes the current scale and mode through the Action fields; the view model calls it
        /// once it has hooked them, so the starting values reach it.
        /// </summary>
        public void InitToolbar()
        {
            // The replay order is fit-to-screen scale first, then the current scale, then the zoom
            // mode.
            ImageStateInfo info = _sydalinManager.RenderManager.ImageState.ImageStateInfo;

            OnFitToScreenScaleChanged(_sydalinManager.RenderManager.ImageState.GetFitToScreenScale());

            OnZoomScaleChanged(info.Scale);
            OnZoomModeChanged(info.ZoomMode);
        }

        /// <summary>
        /// The export result is ignored: every result raises the same ExportFinished.
        /// </summary>
        private void OnExportFinished(ExportResultEnum exportResult)
        {
            RaiseExportFinished();
        }

        private void OnTrialChanged()
        {
            RaiseTrialChanged();
        }

        /// <summary>
        /// On is compare changed event
        /// </summary>
        /// <param name="isVisible">Is visible</param>
        private void OnIsCompareVisibleChanged(bool isVisible)
        {
            // Relays the render manager's compare visibility to CompareIsStateChanged.
            RaiseCompareStateChange(isVisible);
        }

        /// <summary>
        /// On zoom scale changed
        /// </summary>
        /// <param name="value">Window percent</param>
        private void OnZoomScaleChanged(double value)
        {
            ZoomScaleChanged?.Invoke(value);
        }

        /// <summary>
        /// On fit to screen scale changed
        /// </summary>
        /// <param name="value">Window percent</param>
        private void OnFitToScreenScaleChanged(double value)
        {
            FitToScreenScaleChanged?.Invoke(value);
        }

        /// <summary>
        /// On zoom mode changed
        /// </summary>
        /// <param name="zoomMode">Zoom mode</param>
        private void OnZoomModeChanged(ZoomModeEnum zoomMode)
        {
            ZoomModeChanged?.Invoke(zoomMode);
        }

        private void OnImageCompareVisibilityTriggerEvent(bool isTrigger)
        {
            ImageCompareTrigger?.Invoke();
        }

        private void OnImageQuickCompareVisibilityChangingEvent(bool isVisible)
        {
            QuickCompareIsChanging?.Invoke(isVisible);
        }

        private void OnPopupEnableChangedEvent(IEffectPopupControl control)
        {
            // Only UserControl popups raise PopupShareClosed, and the payload does not tell which
            // popup it was, so any UserControl popup change raises it.
            if (control is System.Windows.Controls.UserControl)
            {
                RaisePopupShareClosed();
            }
        }

        private void RaiseCompareStateChange(bool isCompare)
        {
            CompareIsStateChanged?.Invoke(isCompare);
        }

        private void RaisePopupShareClosed()
        {
            PopupShareClosed?.Invoke();
        }

        private void RaiseExportFinished()
        {
            ExportFinished?.Invoke();
        }

        private void RaiseTrialChanged()
        {
            TrialChanged?.Invoke();
        }

        #endregion //Private Methods
    }
}
