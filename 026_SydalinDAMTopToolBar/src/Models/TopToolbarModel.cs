/*
 * Connects the top toolbar to the DAM container's render manager, document history and the Prism
 * event aggregator. Toolbar calls go to ImageState zoom methods, history undo/redo, or published
 * aggregator events. Render manager and aggregator notifications come back out through the public
 * Action fields, which the consumer assigns. Init runs inside the constructor and subscribes
 * everything, so the container must be usable at construction time. Export uses the document
 * captured by the latest NewDocumentCreated event.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Common.Core.Enums;
using Common.Core.Interfaces;
using Common.Core.Models.Image;
using Common.ExportDialog.Models;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using static Common.Infrastructure.Events.ExportEvents;
using static Common.Infrastructure.Events.PopupEvents;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Sydalin.Core.Containers;
using Sydalin.Core.Documents;
using Sydalin.DAM.Core.Containers;
using Sydalin.DAM.Core.Models.Export;
using Sydalin.DAM.Infrastructure.Interfaces;
using Prism.Events;
using Unity;

namespace Sydalin.DAM.TopToolBar.Models
{
    public class TopToolbarModel
    {
        #region Private Fields

        private readonly Common.Core.Interfaces.IImageLoader _imageReader;
        private readonly IEventAggregator _eventAggregator;
        private ExportDialogModel _exportDialogModel;
        private IImageDocument _document;
        private Common.Infrastructure.Mediators.ICommonCommandMediatorContainer _mediatorContainer;

        #endregion

        #region Constructors
         
        /// <summary>
        /// _container is assigned before Init because Init and InitToolbar read it at once. Unlike
        /// imageReader, it is not null-checked.
        /// </summary>
        public TopToolbarModel(Common.Core.Interfaces.IImageLoader imageReader, DAMContainer container)
        {
            _imageReader = imageReader.OrThrowIfNull(nameof(imageReader));
            _container = container;

            _eventAggregator = EventContainer.EventInstance.EventAggregator;

            // The Action fields are still null at this point, so the initial values that
            // InitToolbar pushes are dropped by the null-conditional invokes.
            Init();
        }

        #endregion
        #region Public Actions
        public Action PopupShareClosed;
        public Action ImageCompareTrigger;
        public Action ExportFinished;
        public Action<ZoomModeEnum> ZoomModeChanged;
        public Action<double> ZoomScaleChanged;
        public Action<double> FitToScreenScaleChanged;
        public Action<bool> CompareIsStateChanged;
        public Action<bool> QuickCompareIsChanging;
        #endregion
        #region Internal functions
        #region Zoom
        public void ZoomIn()
        {
            _container.RenderManager.ImageState.ZoomScaleStepChange(true);
        }

        public void ZoomOut()
        {
            _container.RenderManager.ImageState.ZoomScaleStepChange(false);
        }

        /// <summary>
        /// The comparison is strict, so at exactly MaxZoom this returns false. IsCanZoomOut treats
        /// MinZoom the same way.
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

        /// <summary>
        /// Zero, negative and NaN values are ignored rather than passed to ZoomScaleChange. For
        /// example, 0.5 is applied, while 0 or NaN leaves the scale unchanged.
        /// </summary>
        public void ZoomValueChange(double value)
        {
            if (value > 0.0d && !double.IsNaN(value))
            {
                _container.RenderManager.ImageState.ZoomScaleChange(value);
            }
        }

        #endregion

        #region Undo/Redo
        /// <summary>
        /// This is async void because it is assigned as the mediator's parameterless Redo action in
        /// Init. Cancellation is swallowed, and a missing document makes it a no-op.
        /// </summary>
        public async void RedoInHistory()
        {
            try
            {
                var doc = _container.CurrentImageDocument;
                if (doc == null)
                    return;
                await doc.HistoryService.RedoAsync(doc, _container.DeserializeSpecific, doc.CancellationToken)
                    .ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
            }
        }

        public async void UndoInHistory()
        {
            try
            {

                var doc = _container.CurrentImageDocument;
                if (doc == null)
                    return;
                await doc.HistoryService.UndoAsync(doc, _container.DeserializeSpecific, doc.CancellationToken)
                    .ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
            }
        }

        /// <summary>
        /// The try only covers exceptions raised before the task is returned. A cancellation that
        /// ends the returned ToStepAsync task reaches the awaiting caller.
        /// </summary>
        public Task RedoInHistory(string id)
        {
            try
            {
                var doc = _container.CurrentImageDocument;
                // With no current document, a completed Task<bool> with the value false is
                // returned.
                if (doc == null)
                    return Task.FromResult(false);

                return doc.HistoryService.ToStepAsync(doc, _container.DeserializeSpecific, id, doc.CancellationToken);
            }
            catch (OperationCanceledException)
            {
            }

            return Task.FromResult(false);
        }

        #endregion

        #region Popup

        /// <summary>
        /// The matching close notification comes back through PopupEnableChangedEvent with a null
        /// control, which raises PopupShareClosed.
        /// </summary>
        public void ShowPopup(bool isShow)
        {
            _eventAggregator.GetEvent<PopupShareExecuteEvent>()
                .Publish(isShow);
        }

        #endregion

        #region Image Compare

        /// <summary>
        /// Sets compare visibility on the render state and also tells aggregator subscribers. Init
        /// calls this with true, so compare starts visible.
        /// </summary>
        public void ImageCompareExecute(bool isVisible)
        {
            _container.RenderManager.ImageState.SetIsCompareVisible(isVisible);
            _eventAggregator.GetEvent<ImageCompareVisibilityChangedEvent>().Publish(isVisible);
        }

        public void ImageQuickCompareExecute(bool isVisible)
        {
            _eventAggregator.GetEvent<ImageQuickCompareVisibilityChangedEvent>().Publish(isVisible);
        }

        #endregion

        #region Gallery Control

        /// <summary>
        /// Falls back to CancellationToken.None when there is no current document.
        /// </summary>
        public void GalleryZoomValueChange(Sydalin.DAM.Core.Enums.PreferredItemHeightEnum preferredHeight)
        {
            _container.PreferredItemHeightManager.Zoom(preferredHeight,
                _container.CurrentImageDocument?.CancellationToken ?? CancellationToken.None);
        }

        #endregion

        #endregion

        #region Export

        /// <summary>
        /// Uses _document from the last NewDocumentCreated event, not
        /// _container.CurrentImageDocument. Before any such event it returns without exporting. A
        /// new ExportDialogModel is created on each call and replaces the previous one.
        /// </summary>
        public async Task ExportToPlugin()
        {
            if (_document == null)
                return;

            var pp = IOContainer.Instance.Resolve<IDAMPathsProvider>();
            var ltm = IOContainer.Instance.Resolve<ILayersManager>();
            var exportInformationProvider = new DAMExportInformationProvider(_document, _imageReader, pp, ltm);

            _exportDialogModel = new ExportDialogModel(null);

            await _exportDialogModel.ExportImagePlugin(exportInformationProvider);
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Subscriptions come first so that InitToolbar runs last. The aggregator handlers are
        /// marshalled to the UI thread.
        /// </summary>
        private void Init()
        {
            ImageCompareExecute(true);
            _eventAggregator.GetEvent<Common.Core.Events.DocumentEvents.NewDocumentCreated>().Subscribe(OnNewDocumentCreated, ThreadOption.UIThread);

            _eventAggregator.GetEvent<PopupEnableChangedEvent>().Subscribe(OnPopupEnableChangedEvent, ThreadOption.UIThread);
            _eventAggregator.GetEvent<ExportFinished>().Subscribe(OnExportFinished, ThreadOption.UIThread);

            _mediatorContainer = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();

            //subscribe on undo commands
            _mediatorContainer.HistoryCommands.Undo.ActionExecute = UndoInHistory;
            // Both lines assign with '=', which replaces whatever handler was set earlier on these
            // shared mediator commands. The parameterless async void RedoInHistory overload is the
            // one bound here.
            _mediatorContainer.HistoryCommands.Redo.ActionExecute = RedoInHistory;

            //subscribe on zoom commands
            _mediatorContainer.ContentCommands.FitToScreen.ActionExecute = FitToScreen;
            _mediatorContainer.ContentCommands.Zoom100.ActionExecute = Zoom100;

            _container.RenderManager.ZoomModeChanged += OnZoomModeChanged;
            _container.RenderManager.ScaleChanged += OnZoomScaleChanged;
            _container.RenderManager.FitToScreenScaleChanged += OnFitToScreenScaleChanged;
            _container.RenderManager.IsCompareVisibleChanged += OnIsCompareVisibleChanged;

            InitToolbar();
        }

        /// <summary>
        /// A null document is ignored, so the previously captured document stays available for
        /// export.
        /// </summary>
        private void OnNewDocumentCreated(IImageDocument document)
        {
            if (document == null)
                return;

            _document = document;
        }

        /// <summary>
        /// The export result is not inspected, so every outcome raises ExportFinished the same way.
        /// </summary>
        private void OnExportFinished(ExportResultEnum exportResult)
        {
            RaiseExportFinished();
        }

        /// <summary>
        /// Pushes the current fit scale, scale and zoom mode through the same handlers the render
        /// manager events use, in that order.
        /// </summary>
        private void InitToolbar()
        {
            var state = _container.RenderManager.ImageState.ImageStateInfo;

            OnFitToScreenScaleChanged(_container.RenderManager.ImageState.GetFitToScreenScale());
            OnZoomScaleChanged(state.Scale);
            OnZoomModeChanged(state.ZoomMode);
        }

        /// <summary>
        /// Only a null control counts as the popup closing. Non-null controls are ignored.
        /// </summary>
        private void OnPopupEnableChangedEvent(IEffectPopupControl control)
        {
            if (control == null)
                PopupShareClosed?.Invoke();
        }

        private void OnZoomScaleChanged(double value)
        {
            ZoomScaleChanged?.Invoke(value);
        }

        private void OnFitToScreenScaleChanged(double value)
        {
            FitToScreenScaleChanged?.Invoke(value);
        }

        private void OnZoomModeChanged(ZoomModeEnum zoomMode)
        {
            ZoomModeChanged?.Invoke(zoomMode);
        }

        private void OnIsCompareVisibleChanged(bool isVisible)
        {
            RaiseCompareStateChange(isVisible);
        }

        private void RaiseCompareStateChange(bool isCompare)
        {
            CompareIsStateChanged?.Invoke(isCompare);
        }

        private void OnImageCompareVisibilityTriggerEvent(bool isTrigger)
        {
            ImageCompareTrigger?.Invoke();
        }

        private void RaiseExportFinished()
        {
            ExportFinished?.Invoke();
        }

        #endregion

        #region Private Fields

        private readonly DAMContainer _container;

        #endregion
    }
}
