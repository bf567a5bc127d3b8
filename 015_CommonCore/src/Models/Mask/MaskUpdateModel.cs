using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Operations;

namespace Common.Core.Models.Mask
{
    /// <summary>
    /// Reads a layout's mask back from the zoom processing, where the mask commands and the brush
    /// work before the other processings get a copy, in its turn in the queue, and hands the mask
    /// and its preview to the callback on the processing thread.
    /// </summary>
    public class MaskUpdateModel
    {
        private readonly IImageDocument _document;
        private readonly MaskUpdateParameters _parameters;
        private readonly Action<IImageDocument, MaskUpdateParameters, BitmapSource, List<byte>> _maskChanged;

        public MaskUpdateModel(IImageDocument document, MaskUpdateParameters parameters, Action<IImageDocument, MaskUpdateParameters, BitmapSource, List<byte>> maskChanged)
        {
            _document = document;
            _parameters = parameters;
            _maskChanged = maskChanged;
        }

        /// <summary>
        /// A preview-only update does not read the mask data itself.
        /// </summary>
        public void Update()
        {
            if (_parameters?.Layout == null || _parameters.ProcessingManager == null)
            {
                return;
            }

            var layoutID = _parameters.Layout.ID;
            var flipRotateInfo = _document.ImageStorage?.FlipRotateInfo;
            var operation = new PauseOperation<bool>(processing =>
            {
                var mask = _parameters.IsUpdateOnlyPreview ? null : processing.GetMask(layoutID);
                var preview = processing.GetMaskThumbnail(layoutID, flipRotateInfo);
                _maskChanged?.Invoke(_document, _parameters, preview, mask);
                return true;
            });
            _parameters.ProcessingManager.EnqueueOperationZoomAsync(operation);
        }
    }
}
