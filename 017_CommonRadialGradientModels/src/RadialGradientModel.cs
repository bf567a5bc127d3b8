/*
 * Runs a radial gradient mask tool on one image document. NavigateTo hooks render-manager and
 * Prism events, resets the gradient settings and creates a brush controller for the current
 * layout. The Update methods write the gradient's shape into the settings wrapper, which is sent
 * to the document's brush service as a preview or an applied gradient; the first preview opens a
 * stroke. A stroke is finished and saved only after SetGradientChanged(true). Layout and
 * history-step changes save, rebuild the brush and raise CurrentLayoutChanged, and NavigateFrom
 * saves, frees the brush and unhooks everything.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows;
using Common.Core.DataModels;
using Common.Core.Events.DocumentEvents;
using Common.Core.Events.HistoryEvents;
using Common.Core.Interfaces;
using Common.Core.Models.Image;
using Common.Core.Services;
using static Common.Infrastructure.Events.TopToolbarEnabledEvents;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Loggers;
using Common.Infrastructure.Models.FlipRotate;
using MiplWrapper;
using Prism.Events;
using Size = System.Windows.Size;
using Point = System.Windows.Point;

namespace Common.RadialGradient.Models
{
    internal class RadialGradientModel
    {
        private readonly IRenderManager _renderManager;
        private readonly ILayersManager _layersManager;
        protected readonly IEventAggregator _eventAggregator;
        private IImageDocument _imageDocument;

        public event Action CurrentLayoutChanged;

        public Action<double> ImageRotateAngleChanged;

        public event Action<ImageVary> ImageCurrentChanged;

        public event Action<ImageVary> PartImageCurrentChanged;

        public event Action<Size> ImageSizeChanged;

        /// <summary>
        /// Processed rect of the last full image accepted by OnImageCurrentChanged; partial updates
        /// are forwarded only when they carry this same rect.
        /// </summary>
        private Rectangle _currentImageRect;
        private RadialGradientSettingWrapper _gradientSettings;
        /// <summary>
        /// True once a brush controller exists for a layout; CleanBrush does nothing while it is
        /// false.
        /// </summary>
        private bool _isInited;
        /// <summary>
        /// True from the StartBrush in PreviewGradient until the stroke is finished, cancelled or
        /// cleared; ApplyGradient and SetMaskInvert do nothing while it is false.
        /// </summary>
        private bool _isStrokeStarted;
        /// <summary>
        /// Set by SaveGradient after FinishBrush so that CleanBrush does not cancel a stroke that
        /// was already finished.
        /// </summary>
        private bool _isApplied;
        /// <summary>
        /// Gates both SaveGradient and the forced render in NavigateFrom; only SetGradientChanged
        /// sets it, and SaveGradient clears it.
        /// </summary>
        private bool _isGradientChanged;
        /// <summary>
        /// Last grid size reported by the render manager, kept so ImageSizeChanged fires only when
        /// the size really changes.
        /// </summary>
        private Size _imagesGridSize;
        private SubscriptionToken _layoutChangedSubcriptionToken;
        private SubscriptionToken _historyStepChangingSubcriptionToken;

        public FlipRotateInfo FlipRotateInfo => _imageDocument.ImageStorage.FlipRotateInfo;

        public RadialGradientModel(IRenderManager renderManager, ILayersManager layersManager)
        {
            _renderManager = renderManager.OrThrowIfNull(nameof(renderManager));
            _layersManager = layersManager.OrThrowIfNull(nameof(layersManager));
            _eventAggregator = EventContainer.EventInstance.EventAggregator;

            _gradientSettings = new RadialGradientSettingWrapper();
        }

        public void NavigateTo(IImageDocument document)
        {
            // Render handlers are attached even when the document is null; NavigateFrom detaches
            // them unconditionally.
            _renderManager.ImageStateInfoChanged += OnImageStateInfoChanged;
            _renderManager.ImageCurrentZoomChanged += OnImageCurrentChanged;
            _renderManager.ImageCurrentPartZoomChanged += OnImageCurrentPartChanged;

            // While the tool is active, zoom and compare are disabled on the top toolbar and quick
            // compare is enabled.
            _eventAggregator.GetEvent<ZoomEnabled>().Publish(false);
            _eventAggregator.GetEvent<CompareEnabled>().Publish(false);
            _eventAggregator.GetEvent<QuickCompareEnabled>().Publish(true);

            _imageDocument = document;
            if (_imageDocument != null)
            {
                // Tokens are kept because NavigateFrom unsubscribes with them; both handlers run
                // on the UI thread.
                _layoutChangedSubcriptionToken = _eventAggregator.GetEvent<CurrentLayoutChanged>().Subscribe(OnCurrentLayoutChanged, ThreadOption.UIThread, false);
                _historyStepChangingSubcriptionToken = _eventAggregator.GetEvent<CurrentStepChanging>().Subscribe(OnCurrentHistoryStepChanging, ThreadOption.UIThread, false);

                // Only the invert flag carries over between visits; every other gradient parameter
                // goes back to the wrapper's defaults.
                var isInvert = _gradientSettings.DoInvert;
                _gradientSettings = new RadialGradientSettingWrapper();
                _gradientSettings.DoInvert = isInvert;

                InitBrush();
            }
        }

        public void NavigateFrom()
        {
            _renderManager.ImageStateInfoChanged -= OnImageStateInfoChanged;
            _renderManager.ImageCurrentZoomChanged -= OnImageCurrentChanged;
            _renderManager.ImageCurrentPartZoomChanged -= OnImageCurrentPartChanged;

            // A changed gradient is force-rendered into the current state unless the document's
            // token is cancelled. A failure is logged as a warning, so the rest of the teardown
            // still runs.
            if (_isGradientChanged)
            {
                try
                {
                    var token = _imageDocument?.CancellationToken;
                    if (token != null && !token.Value.IsCancellationRequested)
                        if (_imageDocument != null)
                        {
                            _layersManager?.ForceRenderCurrentState(_imageDocument, token.Value);
                        }
                }
                catch (Exception e)
                {
                    Log.Warning(e);
                }
            }
            // SaveGradient runs before CleanBrush so that _isApplied is already true and the
            // finished stroke is not cancelled. Both calls, and StopReceiveMask, still need
            // _imageDocument, so it is cleared only after them.
            SaveGradient();
            CleanBrush();
            StopReceiveMask();

            if (_imageDocument != null)
            {
                _imageDocument = null;

                _eventAggregator.GetEvent<CurrentLayoutChanged>().Unsubscribe(_layoutChangedSubcriptionToken);
                _eventAggregator.GetEvent<CurrentStepChanging>().Unsubscribe(_historyStepChangingSubcriptionToken);
            }
        }

        private void RaiseCurrentLayoutChanged()
        {
            CurrentLayoutChanged?.Invoke();
        }

        public void OnImageStateInfoChanged(ImageStateInfo imageStateInfo)
        {
            // Repeated state events with the same grid size are ignored; for example, two reports
            // of 3x2 raise ImageSizeChanged once.
            if (imageStateInfo.ImagesGridSize != _imagesGridSize)
            {
                _imagesGridSize = imageStateInfo.ImagesGridSize;
                RaiseImageSizeChanged();
            }
        }

        private void OnImageCurrentChanged(ImageVary imageVary)
        {
            if (imageVary == null || _imageDocument?.ImageStorage == null)
                return;

            // Only an image rendered for the rect that is visible now is accepted and remembered;
            // other renders are dropped.
            if (_imageDocument.ImageStorage.ImageState.GetVisibleImageRect() !=
                imageVary.ProcessedRect)
                return;

            _currentImageRect = imageVary.ProcessedRect;
            RaiseImageCurrentChanged(imageVary);
        }
        private void OnImageCurrentPartChanged(ImageVary imageVary)
        {
            if (imageVary == null || _imageDocument == null)
                return;

            var zoomImageSize = _imageDocument.ImageStorage.ImageState.GetZoomImageSize();

            // Maps the update rect into on-screen orientation using the document's flip/rotate
            // state before the bounds check.
            var updateRect = MiplFlipRotateHelper.GeVisualUpdateRect(imageVary.UpdateRect, zoomImageSize,
                _imageDocument.ImageStorage.FlipRotateInfo.GetImageOrientation());

            // Parts that fall outside the zoomed image are dropped. For example, with an 800x600
            // zoom size, Left 700 and Width 200 give 900 > 800, so the part is rejected.
            if (zoomImageSize.Width < updateRect.Left + updateRect.Width || zoomImageSize.Height < updateRect.Top + updateRect.Height ||
                updateRect.Left < 0 || updateRect.Top < 0)
                return;


            // A part is forwarded only when it belongs to the same processed image as the last
            // accepted full image.
            if (_currentImageRect == imageVary.ProcessedRect)
            {
                PartImageCurrentChanged?.Invoke(imageVary);
            }
        }

        private void RaiseImageCurrentChanged(ImageVary imageVary)
        {
            ImageCurrentChanged?.Invoke(imageVary);
        }

        private void InitBrush()
        {
            var currentLayout = _imageDocument?.CurrentLayout;
            if (currentLayout != null)
            {
                // A fresh controller starts unapplied, so a later CleanBrush will cancel whatever
                // stroke it holds.
                _isInited = true;
                _isApplied = false;

                _imageDocument?.BrushService?.CreateMiplBrushController(currentLayout);
            }
        }

        public void ClearMask(uint layerID)
        {
            // An open stroke is finished before the mask is cleared, then both stroke flags are
            // reset.
            if (_isStrokeStarted)
                _imageDocument.BrushService?.FinishBrush();
            
            _imageDocument.MaskManager.ClearMask(layerID);

            _isApplied = false;
            _isStrokeStarted = false;

            UpdateLayerMask(layerID);
        }

        public void SetMaskInvert(bool isInvert)
        {
            // When no stroke has been started, the invert value is not stored and nothing is
            // re-applied.
            if (_isStrokeStarted)
            {
                _gradientSettings.DoInvert = isInvert;
                _imageDocument.BrushService?.ApplyRadialGradient(_gradientSettings, false);
                UpdateLayerMask(_imageDocument.BrushService.IDLayer);
            }
        }

        public void StartReceiveMask()
        {
            _imageDocument.BrushService?.StartReceiveMask();
        }

        public void StopReceiveMask()
        {
            _imageDocument?.BrushService?.StopReceiveMask();
        }

        private void UpdateCenterPoint(Point centerPoint)
        {
            _gradientSettings.CenterPoint = centerPoint;
        }

        public void UpdateAngleRadians(double angleRadians)
        {
            _gradientSettings.RotationRadians = (float) angleRadians;
        }

        public void UpdateAxesAspectRatio(float axesAspectRatio)
        {
            _gradientSettings.AxesAspectRatio = axesAspectRatio;
        }

        public void UpdateInnerRadius(float innerRadius)
        {
            _gradientSettings.InnerRadius = innerRadius;
        }

        public void UpdateOuterRadius(float outerRadius)
        {
            _gradientSettings.OuterRadius = outerRadius;
        }

        public void PreviewGradient()
        {
            if (_imageDocument != null)
            {
                // The first preview opens the stroke. Later previews re-apply the gradient into
                // that same stroke, with true marking it as a preview.
                if (!_isStrokeStarted)
                {
                    _isStrokeStarted = true;
                    _imageDocument.BrushService?.StartBrush();
                }

                _imageDocument.BrushService?.ApplyRadialGradient(_gradientSettings, true);
            }
        }

        public void ApplyGradient()
        {
            // Commits the current settings with the preview flag false and refreshes that layer's
            // mask; without a started stroke this does nothing.
            if (_isStrokeStarted)
            {
                var brushService = _imageDocument.BrushService;
                if (brushService != null)
                {
                    _imageDocument.BrushService.ApplyRadialGradient(_gradientSettings, false);
                    UpdateLayerMask(_imageDocument.BrushService.IDLayer);
                }
            }
        }

        public void CancelGradient()
        {
            var brushService = _imageDocument?.BrushService;
            if (brushService == null)
                return;

            // Cancelling returns the tool to the state it had before a stroke: nothing is applied
            // and no stroke is started.
            _imageDocument.BrushService.CancelBrush();

            _isApplied = false;
            _isStrokeStarted = false;

            UpdateLayerMask(brushService.IDLayer);
        }

        public void SetGradientChanged(bool isGradientChanged)
        {
            _isGradientChanged = isGradientChanged;
        }

        public void SaveGradient(bool isSaveHistory = true)
        {
            try
            {
                // Nothing is finished or saved unless SetGradientChanged(true) was called since the
                // last save.
                if (!_isGradientChanged)
                    return;
                // The flag is cleared before any work, so a cancelled save is not tried again on
                // the next call.
                _isGradientChanged = false;

                var brushService = _imageDocument?.BrushService;
                if (brushService != null)
                {
                    _isApplied = true;
                    _isStrokeStarted = false;

                    brushService.FinishBrush();
                    // With isSaveHistory false, the stroke is finished but the mask is neither
                    // refreshed nor saved to history.
                    if (isSaveHistory)
                    {
                        UpdateLayerMask(brushService.IDLayer);
                        brushService.SaveRadialGradient(_imageDocument.Guid, _imageDocument.CancellationToken);
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // ignored
            }
        }

        public void UpdateGradient(Point centerPoint, double angleRadians, float innerRadius, float outerRadius, float axesAspectRatio, bool? isPreview)
        {
            // A null isPreview leaves the settings untouched and sends nothing. True previews the
            // gradient and false applies it.
            if (isPreview != null)
            {
                UpdateCenterPoint(centerPoint);
                UpdateAngleRadians(angleRadians);
                UpdateAxesAspectRatio(axesAspectRatio);
                UpdateInnerRadius(innerRadius);
                UpdateOuterRadius(outerRadius);

                if ((bool) isPreview)
                    PreviewGradient();
                else
                    ApplyGradient();
            }
        }

        private void CleanBrush()
        {
            if (_isInited)
            {
                // A stroke is cancelled only when SaveGradient has not finished it since the brush
                // was created.
                if (!_isApplied)
                {
                    _imageDocument.BrushService?.CancelBrush();
                }
                _isInited = false;
                _isStrokeStarted = false;

                _imageDocument?.BrushService?.FreeResources();
            }
        }

        private void RaiseImageSizeChanged()
        {
            if (_imageDocument != null)
            {
                ImageSizeChanged?.Invoke(_imagesGridSize);
            }
        }

        private void OnCurrentLayoutChanged(ILayout layout)
        {
            SaveGradient();
            ReinitBrush();

            RaiseCurrentLayoutChanged();
        }

        private void OnCurrentHistoryStepChanging()
        {
            // A history step is switching, so the pending stroke is finished without writing a new
            // history entry.
            SaveGradient(false);
            ReinitBrush();

            RaiseCurrentLayoutChanged();
        }

        private void ReinitBrush()
        {
            // The old controller is cancelled or freed before a new one is created for the current
            // layout.
            CleanBrush();
            InitBrush();
        }

        private void UpdateLayerMask(uint layerID)
        {
            // Asks the masks service to refresh the given layer's mask; it is skipped when there
            // is no document or no service.
            _imageDocument?.MasksService?.MaskUpdate(_imageDocument, layerID);
        }

        public void InvertMask(uint layerID)
        {
            _imageDocument.MaskManager.InvertMask(layerID);
            UpdateLayerMask(layerID);
        }
        public void FillMask(uint layerID)
        {
            _imageDocument.MaskManager.FillMask(layerID);
            UpdateLayerMask(layerID);
        }
        public void CopyMask(uint layerID)
        {
            // Unlike the other mask commands, no mask refresh follows the copy.
            _imageDocument.MaskManager.CopyMask(layerID);
        }
        public void PasteMask(uint layerID)
        {
            // The pasted mask replaces the layer's mask content, so the layer is refreshed
            // afterwards.
            _imageDocument.MaskManager.PasteMask(layerID);
            UpdateLayerMask(layerID);
        }
    }
}
