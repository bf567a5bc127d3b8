using System;
using System.Threading.Tasks;
using System.Windows;
using Common.Core.Interfaces;
using Common.Core.Services;
using Common.Localizer.Helpers;
using MiplWrapper;

namespace Common.CloneAndStamp.Models
{
    /// <summary>
    /// One clone and stamp session on a document: a working copy of the image above the current
    /// layer is prepared on entry; a click picks the source, strokes copy from it, keeping the
    /// offset of the first stroke after the source was picked; completing adds the result as a new
    /// layer with a history step, and a session with no stroke (or cancelled) leaves the document
    /// as it was.
    /// </summary>
    public class CloneAndStampModel
    {
        public const int MinBrushSize = 1;
        public const int MaxBrushSize = 50;

        private IImageDocument _document;
        private CloneAndStampService _service;
        private uint _cloneAndStampLayerID;
        private bool _isSourceNew;
        private bool _isInStroke;
        private bool _isStroked;

        /// <summary>
        /// The brush radius in percent of the view's shorter side, and its softness in percent.
        /// </summary>
        public int BrushSize { get; private set; } = 5;

        public int BrushSoftness { get; private set; } = 50;

        public BrushModeEnum BrushMode { get; private set; } = BrushModeEnum.PAINT;

        public bool IsSourceSet { get; private set; }

        public async Task NavigateToAsync(IImageDocument document)
        {
            _document = document;
            _service = document.CloneAndStampService;
            _isStroked = false;
            IsSourceSet = false;
            _cloneAndStampLayerID = await document.LayersService.PrepareCloneAndStampAsync(document, document.CurrentLayer.ID, document.CancellationToken);
            if (_cloneAndStampLayerID == 0)
            {
                _service = null;
                return;
            }

            await _service.CreateMiplCloneAndStampControllerAsync(_cloneAndStampLayerID);
            SetBrush(BrushSize, BrushSoftness);
            SetBrushMode(BrushMode);
        }

        public void SetBrush(int size, int softness)
        {
            BrushSize = Math.Max(MinBrushSize, Math.Min(MaxBrushSize, size));
            BrushSoftness = Math.Max(0, Math.Min(100, softness));
            _service?.SetBrushSetting(new BrushSettingWrapper { Radius = BrushSize / 100f, Softness = BrushSoftness / 100f, Opacity = 1 });
        }

        /// <summary>
        /// Paint stamps from the source; erase puts the image back as it was.
        /// </summary>
        public void SetBrushMode(BrushModeEnum brushMode)
        {
            BrushMode = brushMode;
            _service?.SetBrushMode(brushMode);
        }

        public void SetSource(Point point)
        {
            _service?.SetClonePoint(point);
            IsSourceSet = _service != null;
            _isSourceNew = true;
        }

        public void StartStroke(Point point)
        {
            if (_service == null || !IsSourceSet && BrushMode == BrushModeEnum.PAINT)
            {
                return;
            }

            if (_isSourceNew)
            {
                _service.SetStampPoint(point);
                _isSourceNew = false;
            }

            _service.StartBrush();
            _service.Stroke(point);
            _isInStroke = true;
            _isStroked = true;
        }

        public void Stroke(Point point)
        {
            if (_isInStroke)
            {
                _service.Stroke(point);
            }
        }

        public void StopStroke()
        {
            if (_isInStroke)
            {
                _isInStroke = false;
                _service.FinishBrush(null);
            }
        }

        public void Preview(Point point)
        {
            _service?.Preview(point);
        }

        public void Cancel()
        {
            _isStroked = false;
        }

        public async Task NavigateFromAsync()
        {
            if (_service == null)
            {
                return;
            }

            _service = null;
            _isInStroke = false;
            try
            {
                if (_isStroked)
                {
                    await _document.LayersService.CompleteCloneAndStampAsync(_document, _cloneAndStampLayerID, "Clone & Stamp".Translate(), _document.CancellationToken);
                }
                else
                {
                    await _document.LayersService.CancelCloneAndStampAsync(_document, _cloneAndStampLayerID, _document.CancellationToken);
                }
            }
            catch (OperationCanceledException)
            {
                // the document was closed
            }

            _document = null;
        }
    }
}
