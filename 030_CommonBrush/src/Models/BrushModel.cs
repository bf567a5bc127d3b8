/*
 * Connects the active image document's brush and mask services to the brush editing mode.
 * NavigateTo attaches the render manager's zoom callbacks, publishes toolbar enable states and
 * stores the document. When the document is non-null, it also subscribes to layout-changed and
 * history-step-changing events and creates a brush controller through InitBrush. NavigateFrom
 * reverses this: it renders the current state if a brush exists, then saves and frees the brush
 * and unsubscribes. A stroke runs as StartStroke, then Stroke for each point, then StopStroke.
 * Layout and history changes rebuild the controller through ReinitBrush, and the stored settings
 * and last mode are reapplied each time.
 */
using Common.Core.DataModels;
using Common.Core.Events.DocumentEvents;
using Common.Core.Events.HistoryEvents;
using Common.Core.Interfaces;
using static Common.Infrastructure.Events.TopToolbarEnabledEvents;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Loggers;
using MiplWrapper;
using Prism.Events;
using System;
using System.Drawing;

namespace Common.Brush.Models
{
    public class BrushModel
    {
        #region Constants
        /// <summary>
        /// Tolerance used by GetMaskSettingsNotDefault when comparing the float feather and density
        /// values against their defaults.
        /// </summary>
        private const float _epsilon = 1e-3f;
        /// <summary>
        /// Feather 0 with density 100 counts as the neutral mask setting. A value that differs from
        /// either default by more than _epsilon makes StopStroke request
        /// ForceDensityFeatherApplying.
        /// </summary>
        private const int _featherDefault = 0;
        private const int _densityDefault = 100;
        #endregion

        #region Fields
        private readonly IRenderManager _renderManager;
        private readonly ILayersManager _layersManager;
        protected readonly IEventAggregator _eventAggregator;
        private IImageDocument _document;
        /// <summary>
        /// ProcessedRect of the last full image update that matched the visible rect. Partial
        /// updates are forwarded only when their ProcessedRect equals this value.
        /// </summary>
        private Rectangle _currentImageRect;
        /// <summary>
        /// Kept across documents so InitBrush can apply the same settings to each new controller.
        /// The constructor starts it as a plain wrapper.
        /// </summary>
        private BrushSettingWrapper _brushSettings;
        private MaskSettingWrapper _maskSettings;
        /// <summary>
        /// Set by InitBrush once a controller exists and cleared at the end of CleanBrush.
        /// CleanBrush frees and saves nothing while this is false.
        /// </summary>
        private bool _isInited;
        /// <summary>
        /// Null until a mode is first set. InitBrush reapplies it to each new controller, and
        /// ChangeBrushMode decides the next mode from it.
        /// </summary>
        private BrushModeEnum? _lastBrushMode;
        private SubscriptionToken _layoutChangedSubcriptionToken;
        private SubscriptionToken _historyStepChangingSubcriptionToken;
        /// <summary>
        /// Set by StartStroke and cleared by StopStroke and InitBrush. StopStroke calls FinishBrush
        /// only when this is set.
        /// </summary>
        private bool _isPaint;
        #endregion

        #region Events
        public event Action<BrushModeEnum> BrushModeChanged;
        public event Action CurrentLayoutChanged;
        public event Action<ImageVary> ImageCurrentChanged;
        public event Action<ImageVary> PartImageCurrentChanged;
        #endregion

        public BrushModel(IRenderManager renderManager, ILayersManager layersManager)
        {
            _renderManager = renderManager.OrThrowIfNull(nameof(renderManager));
            _layersManager = layersManager.OrThrowIfNull(nameof(layersManager));
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            _brushSettings = new BrushSettingWrapper();
        }

        public void NavigateTo(IImageDocument document)
        {
            // These handlers are attached before the null-document check. NavigateFrom detaches
            // them without any condition.
            _renderManager.ImageCurrentZoomChanged += OnImageCurrentChanged;
            _renderManager.ImageCurrentPartZoomChanged += OnImageCurrentPartChanged;
            // Toolbar state for this mode: zoom and quick compare are enabled, and compare is
            // disabled.
            _eventAggregator.GetEvent<ZoomEnabled>().Publish(true);
            _eventAggregator.GetEvent<CompareEnabled>().Publish(false);
            _eventAggregator.GetEvent<QuickCompareEnabled>().Publish(true);

            _document = document;
            if (_document == null)
            {
                return;
            }
            // The subscriptions deliver on the UI thread and do not keep this subscriber alive.
            // They are made only for a non-null document, and NavigateFrom unsubscribes only in
            // that case too.
            _layoutChangedSubcriptionToken = _eventAggregator.GetEvent<CurrentLayoutChanged>()
                .Subscribe(OnCurrentLayoutChanged, ThreadOption.UIThread, false);
            _historyStepChangingSubcriptionToken = _eventAggregator.GetEvent<CurrentStepChanging>()
                .Subscribe(OnCurrentStepChanging, ThreadOption.UIThread, false);
            InitBrush();
        }

        public void NavigateFrom()
        {
            _renderManager.ImageCurrentZoomChanged -= OnImageCurrentChanged;
            _renderManager.ImageCurrentPartZoomChanged -= OnImageCurrentPartChanged;

            // If the service reports an existing brush, the current state is rendered before the
            // brush is freed. A failure there is only logged as a warning, so the cleanup below
            // still runs.
            if (_document != null && _document.BrushService != null && _document.BrushService.IsBrushExist())
            {
                try
                {
                    _layersManager?.ForceRenderCurrentState(_document, _document.CancellationToken);
                }
                catch (Exception ex)
                {
                    Log.Warning(ex);
                }
            }
            // Must run before _document is cleared, because CleanBrush reads the document's brush
            // service, Guid and cancellation token to update the mask and save.
            CleanBrush();
            StopReceiveMask();
            if (_document == null)
            {
                return;
            }

            _document = null;
            _eventAggregator.GetEvent<CurrentLayoutChanged>().Unsubscribe(_layoutChangedSubcriptionToken);
            _eventAggregator.GetEvent<CurrentStepChanging>().Unsubscribe(_historyStepChangingSubcriptionToken);
        }

        /// <summary>
        /// Ignores updates whose ProcessedRect differs from the document's current visible rect. An
        /// accepted rect is remembered, so that later partial updates can be matched against it.
        /// </summary>
        private void OnImageCurrentChanged(ImageVary imageVary)
        {
            if (imageVary == null)
            {
                return;
            }

            if (_document == null)
            {
                return;
            }
            if (_document.ImageStorage.ImageState.GetVisibleImageRect() != imageVary.ProcessedRect)
            {
                return;
            }

            _currentImageRect = imageVary.ProcessedRect;
            RaiseImageCurrentChanged(imageVary);
        }

        /// <summary>
        /// A history step rebuilds the controller without saving. CleanBrush frees resources but
        /// skips the mask update and SaveBrush.
        /// </summary>
        private void OnCurrentStepChanging()
        {
            ReinitBrush(false);
        }

        private void OnImageCurrentPartChanged(ImageVary imageVary)
        {
            if (imageVary == null)
            {
                return;
            }

            if (_document == null)
            {
                return;
            }

            var fullZoomSize = _document.ImageStorage.ImageState.GetZoomImageSize();
            // Maps the update rect into visual coordinates for the current orientation and drops
            // it if it falls outside the zoomed image. For example, with a zoom size of 1000x800,
            // a rect at Left 950 with Width 100 ends at 1050 and is ignored.
            var updateRect = MiplFlipRotateHelper.GeVisualUpdateRect(imageVary.UpdateRect, fullZoomSize, _document.ImageStorage.FlipRotateInfo.GetImageOrientation());
            if (fullZoomSize.Width < updateRect.Left + updateRect.Width ||
                fullZoomSize.Height < updateRect.Top + updateRect.Height ||
                updateRect.Left < 0 || updateRect.Top < 0)
            {
                return;
            }

            if (_currentImageRect == imageVary.ProcessedRect)
            {
                PartImageCurrentChanged?.Invoke(imageVary);
            }
        }

        private void RaiseCurrentLayoutChanged()
        {
            CurrentLayoutChanged?.Invoke();
        }

        private void RaiseBrushModeChanged(BrushModeEnum brushMode)
        {
            BrushModeChanged?.Invoke(brushMode);
        }

        private void RaiseImageCurrentChanged(ImageVary imageVary)
        {
            ImageCurrentChanged?.Invoke(imageVary);
        }

        /// <summary>
        /// Stores the settings even without a document, so that InitBrush can apply them to a later
        /// controller.
        /// </summary>
        public void SetBrushSettings(BrushSettingWrapper brushSetting)
        {
            _brushSettings = brushSetting;
            _document?.BrushService?.SetBrushSetting(brushSetting);
        }

        /// <summary>
        /// After applying the settings, MaskUpdate refreshes the mask of the given layer.
        /// </summary>
        public void SetMaskSettings(uint layerId, MaskSettingWrapper maskSetting)
        {
            _maskSettings = maskSetting;
            _document?.BrushService?.SetMaskSetting(maskSetting);
            UpdateLayerMask(layerId);
        }

        /// <summary>
        /// Needs a document with a current layout; otherwise _isInited stays false. On success it
        /// creates the controller for that layout, applies the stored settings and the last mode,
        /// and resets the stroke flag.
        /// </summary>
        private void InitBrush()
        {

            if (_document == null)
            {
                return;
            }
            var layer = _document.CurrentLayout;
            if (layer == null)
            {
                return;
            }
            _isInited = true;
            _document.BrushService.CreateMiplBrushController(layer);

            // The constructor always assigns a wrapper, so this fallback only applies after
            // SetBrushSettings was called with null.
            if (_brushSettings == null)
            {
                _brushSettings = new BrushSettingWrapper
                {
                    Opacity = 0.8f,
                    Radius = 0.05f,
                    Softness = 0.8f
                };
            }

            SetBrushSettings(_brushSettings);
            if (_lastBrushMode.HasValue)
            {
                SetBrushMode(_lastBrushMode.Value);
            }

            _isPaint = false;
        }

        public void ClearMask(uint layerID)
        {
            // A cancelled mask operation is swallowed and the method returns. Other exceptions
            // propagate to the caller. The four mask methods below follow the same pattern.
            try
            {
                _document?.MasksService?.ClearMask(_document, layerID);
            }
            catch (OperationCanceledException)
            {
                return;
            }
        }

        public void InvertMask(uint layerID)
        {
            try
            {
                _document?.MasksService?.InvertMask(_document, layerID);
            }
            catch (OperationCanceledException)
            {
                return;
            }
        }

        public void FillMask(uint layerID)
        {
            try
            {
                _document?.MasksService?.FillMask(_document, layerID);
            }
            catch (OperationCanceledException)
            {
                return;
            }
        }

        public void CopyMask(uint layerID)
        {
            try
            {
                _document?.MasksService?.CopyMask(_document, layerID);
            }
            catch (OperationCanceledException)
            {
                return;
            }
        }

        public bool CanPasteMask()
        {
            // False when there is no document or no mask service.
            return _document?.MasksService?.CanCopy == true;
        }
        public void PasteMask(uint layerID)
        {
            try
            {
                _document?.MasksService?.PasteMask(_document, layerID);
            }
            catch (OperationCanceledException)
            {
                return;
            }
        }

        /// <summary>
        /// Toggles based on the last mode: PAINT becomes ERASER, and anything else, including no
        /// mode yet, becomes PAINT. BrushModeChanged is then raised with the new mode.
        /// </summary>
        public void ChangeBrushMode()
        {
            var newBrushMode = BrushModeEnum.ERASER;
            switch (_lastBrushMode)
            {
                case BrushModeEnum.PAINT:
                    SetBrushMode(BrushModeEnum.ERASER);
                    break;
                default:
                    SetBrushMode(BrushModeEnum.PAINT);
                    newBrushMode = BrushModeEnum.PAINT;
                    break;
            }
            RaiseBrushModeChanged(newBrushMode);

        }

        public void SetBrushMode(BrushModeEnum brushMode)
        {
            // The mode is recorded even with no document, so InitBrush can reapply it.
            _document?.BrushService?.SetBrushMode(brushMode);
            _lastBrushMode = brushMode;
        }

        public bool CanSetBrushMode()
        {
            return _document != null && _document.BrushService != null;
        }

        public void StartReceiveMask()
        {
            _document?.BrushService?.StartReceiveMask();
        }

        public void StopReceiveMask()
        {
            _document?.BrushService?.StopReceiveMask();
        }

        /// <summary>
        /// StartStroke and Stroke dereference the document and brush service without checks, so
        /// they expect an active document set by NavigateTo.
        /// </summary>
        public void StartStroke()
        {
            _document.BrushService.StartBrush();
            _isPaint = true;
        }

        public void StopStroke()
        {
            // FinishBrush runs only for a started stroke, and the extra density/feather pass only
            // when the mask settings are not neutral. The layer mask is refreshed in every case.
            if (_isPaint)
            {
                _document.BrushService.FinishBrush();
                if (GetMaskSettingsNotDefault())
                {
                    _document.BrushService.ForceDensityFeatherApplying();
                }
            }
            _isPaint = false;
            UpdateLayerMask(_document.BrushService.IDLayer);
        }

        public void Stroke(System.Windows.Point point)
        {
            _document.BrushService.Stroke(point);
        }

        private void CleanBrush(bool isSaveChange = true)
        {
            // Resources are freed first. With isSaveChange, the layer mask is then refreshed and
            // the brush saved under the document Guid. A cancellation during saving returns early
            // and leaves _isInited set.
            try
            {
                var brushService = _document?.BrushService;
                if (!_isInited || brushService == null)
                {
                    return;
                }

                brushService.FreeResources();

                if (isSaveChange)
                {
                    UpdateLayerMask(brushService.IDLayer);
                    brushService.SaveBrush(_document.Guid, _document.CancellationToken);
                }

                _isInited = false;
            }
            catch (OperationCanceledException)
            {
                return;
            }
        }

        private void OnCurrentLayoutChanged(ILayout layout)
        {
            // Rebuilds the brush on the new layout, saving the previous brush's changes first, and
            // then notifies listeners.
            ReinitBrush();
            RaiseCurrentLayoutChanged();
        }

        private void ReinitBrush(bool isSaveChange = true)
        {
            CleanBrush(isSaveChange);
            InitBrush();
        }

        private void UpdateLayerMask(uint layerID)
        {
            _document?.MasksService?.MaskUpdate(_document, layerID);
        }

        private bool GetMaskSettingsNotDefault()
        {
            // For example, Feather 0 and Density 100 give false, while Density 80 gives |80 - 100|
            // = 20 > 0.001 and so true. Null mask settings give false.
            return _maskSettings != null && 
                (Math.Abs(_maskSettings.Feather - _featherDefault) >_epsilon ||
                Math.Abs(_maskSettings.Density - _densityDefault) > _epsilon);
        }
    }
}
