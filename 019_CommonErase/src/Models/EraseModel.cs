using System;
using System.Drawing;
using System.Threading.Tasks;
using Common.Core.DataModels;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Core.Managers;
using Common.Core.Models.Document;
using Common.Core.Services;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;
using Common.Web.Interfaces;
using MiplWrapper;
using Prism.Events;
using Unity;
using static Common.Infrastructure.Events.TopToolbarEnabledEvents;
using IOContainer = Common.Infrastructure.ApplicationEnvironment.IOContainer;

namespace Common.Erase.Models
{
    /// <summary>
    /// One erase session on a document: the mask is painted on a copy of the image, each Erase
    /// inpaints what the mask covers, and completing the session adds the result as a new image
    /// layer with a history step. Leaving without an erase frees the session.
    /// </summary>
    public class EraseModel
    {
        private readonly IRenderManager _renderManager;
        private readonly ILayersManager _layersManager;
        private readonly IEventAggregator _eventAggregator;
        private readonly BrushSettingsConverter _brushSettingsConverter = new BrushSettingsConverter();
        private IImageDocument _document;
        private EraseService _eraseService;
        private SubscriptionToken _layoutChangedToken;
        private Rectangle _currentImageRect;
        private BrushModeEnum _brushMode = BrushModeEnum.PAINT;
        private int _brushSize;
        private bool _isStroke;
        private bool _isErased;

        public event Action<bool> MaskVisibilityChanged;
        public event Action CurrentLayoutChanged;
        public event Action<ImageVary> PartImageCurrentChanged;
        public event Action<BrushModeEnum> EraseModeChanged;

        public EraseModel(IRenderManager renderManager, ILayersManager layersManager)
        {
            _renderManager = renderManager.OrThrowIfNull(nameof(renderManager));
            _layersManager = layersManager.OrThrowIfNull(nameof(layersManager));
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
        }

        /// <summary>
        /// The editor's preview document brings its own erase service; any other document gets
        /// one for this session over its processings and history.
        /// </summary>
        public void NavigateTo(IImageDocument document)
        {
            _document = document;
            _eraseService = (document as PreviewImageDocument)?.EraseService
                ?? new EraseService(document.HistoryService,
                    new EraseManager(document.ProcessingManager, document.ImageStorage, document.NumberGeneratorService, IOContainer.Instance.Resolve<IEraseSettings>()),
                    _layersManager, IOContainer.Instance.Resolve<IAnalyticsHelper>());
            _isErased = false;

            _renderManager.ImageCurrentZoomChanged += OnImageCurrentZoomChanged;
            _renderManager.ImageCurrentPartZoomChanged += OnImageCurrentPartZoomChanged;
            _layoutChangedToken = _eventAggregator.GetEvent<CurrentLayoutChanged>().Subscribe(_ => CurrentLayoutChanged?.Invoke(), ThreadOption.UIThread);
            _eventAggregator.GetEvent<ZoomEnabled>().Publish(true);
            _eventAggregator.GetEvent<CompareEnabled>().Publish(false);
            _eventAggregator.GetEvent<QuickCompareEnabled>().Publish(true);
        }

        public void NavigateFrom()
        {
            _renderManager.ImageCurrentZoomChanged -= OnImageCurrentZoomChanged;
            _renderManager.ImageCurrentPartZoomChanged -= OnImageCurrentPartZoomChanged;
            _eventAggregator.GetEvent<CurrentLayoutChanged>().Unsubscribe(_layoutChangedToken);
            _eraseService = null;
            _document = null;
        }

        /// <summary>
        /// Builds the session's copy of the image and its brush, then applies the brush the
        /// toolbar holds.
        /// </summary>
        public async Task PrepareEraseAsync()
        {
            await _eraseService.CreateMiplBrushControllerAsync();
            _eraseService.SetImageOrientation(_document.ImageStorage.FlipRotateInfo);
            SetBrushSize(_brushSize);
            SetBrushMode(_brushMode);
        }

        /// <summary>
        /// Inpaints what the mask covers; the session shows the result and a new mask can be
        /// painted over it.
        /// </summary>
        public async Task EraseAsync()
        {
            if (_eraseService == null)
            {
                return;
            }

            var image = await _eraseService.EraseAsync();
            _isErased |= image != null;
        }

        public async Task CompleteErase()
        {
            if (_eraseService == null)
            {
                return;
            }

            if (_isErased)
            {
                await _eraseService.CompleteEraseAsync(_document, _document.CancellationToken);
                _eraseService.SaveHistory(_document.CancellationToken);
            }
            else
            {
                await _eraseService.CancelEraseAsync();
            }

            MaskVisibilityChanged?.Invoke(false);
        }

        public void StartStroke()
        {
            _eraseService.StartBrush();
            _isStroke = true;
            MaskVisibilityChanged?.Invoke(true);
        }

        public void Stroke(System.Windows.Point point)
        {
            _eraseService.Stroke(point);
        }

        public void StopStroke()
        {
            if (_isStroke)
            {
                _eraseService.FinishBrush();
            }

            _isStroke = false;
        }

        public void ClearMask()
        {
            _eraseService?.ClearMask();
        }

        public void StartReceiveMask()
        {
            _eraseService?.StartReceiveMask();
        }

        public void StopReceiveMask()
        {
            _eraseService?.StopReceiveMask();
        }

        /// <summary>
        /// The brush radius follows the zoom, so the size (a diameter on screen) is converted each
        /// time; before a session only the size is kept.
        /// </summary>
        public void SetBrushSize(int size)
        {
            _brushSize = size;
            if (_eraseService != null && _renderManager.GetImageCurrent() != null)
            {
                _eraseService.SetBrushSetting(_brushSettingsConverter.ToMiplType(size, _renderManager));
            }
        }

        public void SetBrushMode(BrushModeEnum brushMode)
        {
            _brushMode = brushMode;
            _eraseService?.SetBrushMode(brushMode);
        }

        public bool CanSetEraseMode()
        {
            return _eraseService != null;
        }

        /// <summary>
        /// Paint and eraser take turns; the toolbar is told so its buttons follow.
        /// </summary>
        public void ChangeEraseMode()
        {
            var brushMode = _brushMode == BrushModeEnum.PAINT ? BrushModeEnum.ERASER : BrushModeEnum.PAINT;
            SetBrushMode(brushMode);
            EraseModeChanged?.Invoke(brushMode);
        }

        private void OnImageCurrentZoomChanged(ImageVary imageVary)
        {
            if (imageVary != null && _document != null && _document.ImageStorage.ImageState.GetVisibleImageRect() == imageVary.ProcessedRect)
            {
                _currentImageRect = imageVary.ProcessedRect;
            }
        }

        /// <summary>
        /// Updated parts of the frame last accepted are passed on; parts of other frames are not.
        /// </summary>
        private void OnImageCurrentPartZoomChanged(ImageVary imageVary)
        {
            if (imageVary != null && _document != null && imageVary.ProcessedRect == _currentImageRect)
            {
                PartImageCurrentChanged?.Invoke(imageVary);
            }
        }
    }
}
