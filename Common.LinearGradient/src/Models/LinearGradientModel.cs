using System;
using System.Windows;
using Common.Core.Interfaces;
using MiplWrapper;

namespace Common.LinearGradient.Models
{
    /// <summary>
    /// One linear gradient session on the current layer or filter of a document: the brush is made
    /// on entry, the first change of the gradient starts its stroke, a preview shows it and an
    /// apply lays it on the mask; leaving saves an applied gradient with a history step, a cancel
    /// takes it back.
    /// </summary>
    public class LinearGradientModel
    {
        private IImageDocument _document;
        private bool _isStrokeStarted;
        private bool _isApplied;

        public void NavigateTo(IImageDocument document)
        {
            _document = document?.CurrentLayout == null ? null : document;
            _isStrokeStarted = false;
            _isApplied = false;
            _document?.BrushService.CreateMiplBrushController(_document.CurrentLayout);
        }

        /// <summary>
        /// The centre is a share of the image's width and height, the blend distance a share of
        /// its height.
        /// </summary>
        public void UpdateGradient(Point center, double angleRadians, double blend, bool isInvert, bool isPreview)
        {
            var brushService = _document?.BrushService;
            if (brushService == null)
            {
                return;
            }

            if (!_isStrokeStarted)
            {
                _isStrokeStarted = true;
                brushService.StartBrush();
            }

            brushService.ApplyLinearGradient(new LinearGradientSettingWrapper
            {
                CenterPoint = center,
                RotationRadians = (float)angleRadians,
                BlendDistance = (float)blend,
                DoSubtract = isInvert
            }, isPreview);

            if (!isPreview)
            {
                _isApplied = true;
                _document.MasksService.MaskUpdate(_document, brushService.IDLayer);
            }
        }

        public void Cancel()
        {
            var brushService = _document?.BrushService;
            if (brushService == null || !_isStrokeStarted)
            {
                return;
            }

            brushService.CancelBrush();
            _isStrokeStarted = false;
            _isApplied = false;
            _document.MasksService.MaskUpdate(_document, brushService.IDLayer);
        }

        public void NavigateFrom()
        {
            var brushService = _document?.BrushService;
            if (brushService == null)
            {
                return;
            }

            try
            {
                if (_isApplied)
                {
                    brushService.FinishBrush();
                    _document.MasksService.MaskUpdate(_document, brushService.IDLayer);
                    brushService.SaveLinearGradient(_document.Guid, _document.CancellationToken);
                }
                else
                {
                    Cancel();
                }
            }
            catch (OperationCanceledException)
            {
                // the document was closed
            }

            brushService.FreeResources();
            _document = null;
        }
    }
}
