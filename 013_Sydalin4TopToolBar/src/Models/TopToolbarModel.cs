/*
 * Connects the toolbar to a DAMContainer. Its zoom, compare and gallery calls go to the
 * container's render manager and item-height manager, and undo, redo and step changes go to the
 * current document's history service. Init runs from the constructor and assigns the shared
 * mediator's undo, redo, history-step, fit and 100% commands to this model's methods. It also
 * subscribes to Prism popup and export events on the UI thread and to render manager events. Those
 * incoming notifications are passed on through the public Action fields. The view model must
 * assign those fields and then call InitToolbar to receive the starting values.
 */
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Events;
using static Common.Infrastructure.Events.PopupEvents;
using static Common.Infrastructure.Events.ExportEvents;
using Sydalin.DAM.Core.Containers;
using System;
using Common.Infrastructure.Logics;
using Prism.Events;
using Sydalin.Core.Containers;
using Sydalin.Core.Documents;

namespace Sydalin4.TopToolBar.Models
{
    public class TopToolbarModel
    {
        #region Fields

        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Assigned in Init rather than the constructor, so ExportToPlugin depends on Init having
        /// run first.
        /// </summary>
        private ICommonCommandMediatorContainer _mediatorContainer;

        private readonly Sydalin.DAM.Core.Containers.DAMContainer _container;
        #endregion

        #region Events

        /// <summary>
        /// These are plain delegate fields that stay null until the view model sets them. Every
        /// invocation uses ?. so an unset field is skipped.
        /// </summary>
        public Action PopupShareClosed;
        public Action ExportFinished;
        public Action<ZoomModeEnum> ZoomModeChanged;
        public Action<bool> CompareIsStateChanged;
        public Action<double> ZoomScaleChanged;
        public Action<double> FitToScreenScaleChanged;

        #endregion

        #region constructor

        public TopToolbarModel(DAMContainer container)
        {
            // The container must be assigned before Init, because Init reads the render manager
            // from it.
            _container = container;
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            Init();
        }

        #endregion

        #region Public Functions

        public void ZoomIn()
        {
            _container.RenderManager.ImageState.ZoomScaleStepChange(true);
        }

        public void ZoomOut()
        {
            _container.RenderManager.ImageState.ZoomScaleStepChange(false);
        }

        /// <summary>
        /// The comparison is strict: when Scale equals MaxZoom this returns false. IsCanZoomOut
        /// treats MinZoom the same way.
        /// </summary>
        public bool IsCanZoomIn()
        {
            return _container.RenderManager.ImageState.ImageStateInfo.Scale < _container.RenderManager.ImageState.MaxZoom;
        }
        public bool IsCanZoomOut()
        {
            return _container.RenderManager.ImageState.ImageStateInfo.Scale > _container.RenderManager.ImageState.MinZoom;
        }

        public void FitToScreen()
        {
            _container.RenderManager.ImageState.ZoomModeChange(ZoomModeEnum.Fit);
        }
        public void Zoom100()
        {
            _container.RenderManager.ImageState.ZoomModeChange(ZoomModeEnum.Zoom100);
        }

        public void ZoomValueChange(double value)
        {
            // Zero, negative and NaN values are ignored, so a value of 0 leaves the zoom
            // unchanged. Positive infinity passes this check.
            if (value > 0 && !double.IsNaN(value))
            {
                _container.RenderManager.ImageState.ZoomScaleChange(value);
            }

        }

        /// <summary>
        /// This is async void, so callers cannot await it. Cancellation through the document's
        /// token is swallowed, other exceptions are not caught here, and with no current document
        /// nothing happens. UndoInHistory and HistoryStepChange follow the same pattern.
        /// </summary>
        public async void RedoInHistory()
        {
            try
            {
                SydalinImageDocument imageDocument = _container.CurrentImageDocument;
                if (imageDocument != null)
                {
                    await imageDocument.HistoryService.RedoAsync(imageDocument, _container.DeserializeSpecific, imageDocument.CancellationToken);
                }
            }
            catch (OperationCanceledException)
            {
            }
        }

        public async void UndoInHistory()
        {
            try
            {
                SydalinImageDocument imageDocument = _container.CurrentImageDocument;
                if (imageDocument != null)
                {
                    await imageDocument.HistoryService.UndoAsync(imageDocument, _container.DeserializeSpecific, imageDocument.CancellationToken);
                }
            }
            catch (OperationCanceledException)
            {
            }
        }

        public async void HistoryStepChange(string historyStepId)
        {
            try
            {
                SydalinImageDocument imageDocument = _container.CurrentImageDocument;
                if (imageDocument != null)
                {
                    // historyStepId is passed through unchecked, and the history service resolves
                    // it.
                    await imageDocument.HistoryService.ToStepAsync(imageDocument, _container.DeserializeSpecific, historyStepId, imageDocument.CancellationToken);
                }
            }
            catch (OperationCanceledException)
            {
            }
        }

        public void ShowPopup(bool isShow)
        {
            // Closing is reported back through PopupEnableChangedEvent, which is handled in
            // OnPopupEnableChangedEvent.
            _eventAggregator.GetEvent<PopupShareExecuteEvent>().Publish(isShow);
        }

        public void ImageCompareExecute(bool isVisible)
        {
            // The render state is updated before the event is published, so subscribers see the
            // new visibility.
            _container.RenderManager.ImageState.SetIsCompareVisible(isVisible);
            _eventAggregator.GetEvent<ImageCompareVisibilityChangedEvent>().Publish(isVisible);
        }

        public void ImageQuickCompareExecute(bool isVisible)
        {
            // Unlike ImageCompareExecute, this only publishes the event and does not change the
            // render state.
            _eventAggregator.GetEvent<ImageQuickCompareVisibilityChangedEvent>().Publish(isVisible);
        }

        public void GalleryZoomValueChange(Sydalin.DAM.Core.Enums.PreferredItemHeightEnum preferredHeight)
        {
            // With no current document, the zoom runs with CancellationToken.None and so cannot be
            // cancelled through a document.
            _container.PreferredItemHeightManager.Zoom(preferredHeight, _container.CurrentImageDocument?.CancellationToken ?? System.Threading.CancellationToken.None);
        }

        public void ExportToPlugin()
        {
            _mediatorContainer.FilesCommands.ExportToPlugin.Execute();
        }

        #endregion

        #region Private Functions

        private void Init()
        {
            // This runs before the render manager handlers are attached below, so
            // CompareIsStateChanged is not relayed for this initial value.
            ImageCompareExecute(true);

            // ThreadOption.UIThread makes Prism deliver both handlers on the UI thread, whatever
            // thread published the event.
            _eventAggregator.GetEvent<PopupEnableChangedEvent>().Subscribe(OnPopupEnableChangedEvent, ThreadOption.UIThread);
            _eventAggregator.GetEvent<Common.Infrastructure.Events.ExportEvents.ExportFinished>().Subscribe(OnExportFinished, ThreadOption.UIThread);

            _mediatorContainer = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
            // These are assignments on a shared mediator, so they replace whatever handlers were
            // set there before.
            _mediatorContainer.HistoryCommands.Undo.ActionExecute = UndoInHistory;
            _mediatorContainer.HistoryCommands.Redo.ActionExecute = RedoInHistory;
            _mediatorContainer.HistoryCommands.HistoryStep.ActionExecute = HistoryStepChange;

            _mediatorContainer.ContentCommands.FitToScreen.ActionExecute = FitToScreen;
            _mediatorContainer.ContentCommands.Zoom100.ActionExecute = Zoom100;

            // Render manager changes go through the private handlers below to the public Action
            // fields.
            _container.RenderManager.ZoomModeChanged += OnZoomModeChanged;
            _container.RenderManager.ScaleChanged += OnZoomScaleChanged;
            _container.RenderManager.FitToScreenScaleChanged += OnFitToScreenScaleChanged;
            _container.RenderManager.IsCompareVisibleChanged += OnIsCompareVisibleChanged;
        }

        private void OnExportFinished(ExportResultEnum exportResult)
        {
            // The export result is ignored, so ExportFinished fires for every outcome.
            RaiseExportFinished();
        }

        /// <summary>
        /// Pushes current fit scale, scale and zoom mode through the same handlers; the view model
        /// calls it once its callbacks are set, so they get the starting values.
        /// </summary>
        public void InitToolbar()
        {
            // ImageStateInfo is read once, while the fit scale is computed fresh by
            // GetFitToScreenScale.
            Common.Core.Models.Image.ImageStateInfo imageStateInfo = _container.RenderManager.ImageState.ImageStateInfo;

            OnFitToScreenScaleChanged(_container.RenderManager.ImageState.GetFitToScreenScale());
            OnZoomScaleChanged(imageStateInfo.Scale);
            OnZoomModeChanged(imageStateInfo.ZoomMode);
        }

        private void OnPopupEnableChangedEvent(IEffectPopupControl control)
        {
            // Only a null control counts as the share popup closing. A non-null control is
            // ignored.
            if (control == null)
            {
                PopupShareClosed?.Invoke();
            }
        }

        private void OnZoomScaleChanged(double value)
        {
            ZoomScaleChanged?.Invoke(value);
        }

        private void OnFitToScreenScaleChanged(double value)
        {
            FitToScreenScaleChanged?.Invoke(value);
        }

        private void OnIsCompareVisibleChanged(bool isVisible)
        {
            RaiseCompareStateChange(isVisible);
        }

        private void OnZoomModeChanged(ZoomModeEnum zoomMode)
        {
            ZoomModeChanged?.Invoke(zoomMode);
        }

        private void RaiseCompareStateChange(bool isCompare)
        {
            CompareIsStateChanged?.Invoke(isCompare);
        }

        private void RaiseExportFinished()
        {
            ExportFinished?.Invoke();
        }

        #endregion
    }
}
