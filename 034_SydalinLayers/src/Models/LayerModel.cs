/*
 * Forwards layer and mask edits for one SydalinImageDocument to that document's LayersService and
 * MasksService, passing the document itself and, for most layer calls, its CancellationToken. Most
 * commit methods first return quietly when the needed service or document is null. They also
 * swallow OperationCanceledException, so a cancelled edit simply ends. Preview calls run without a
 * token or catch. Duplicating an image layer reloads the current layer's cached image file through
 * a texture loader and image reader that are resolved lazily from IOContainer and shared by every
 * instance.
 */
using Common.Infrastructure.Enums;
using Sydalin.Core.Documents;
using MiplWrapper;
using System;
using Common.Core.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Unity;

namespace Sydalin.Layers.Models
{
    public class LayerModel
    {
        /// <summary>
        /// The document may be null; the methods that test _document?.LayersService or
        /// _document?.MasksService then do nothing instead of throwing.
        /// </summary>
        public LayerModel(SydalinImageDocument document)
        {
            _document = document;
        }

        public void ChangeLayerEnabled(uint layerID)
        {
            // Only cancellation through the token is absorbed here; any other exception from the
            // service propagates to the caller.
            try
            {
                if (_document?.LayersService == null)
                {
                    return;
                }

                _document.LayersService.ChangeLayerEnabled(_document, layerID, _document.CancellationToken);
            }
            catch (OperationCanceledException)
            { }
        }

        public void RemoveLayer(uint layerID)
        {
            try
            {
                if (_document?.LayersService == null)
                {
                    return;
                }

                _document.LayersService.RemoveLayer(_document, layerID, _document.CancellationToken);
            }
            catch (OperationCanceledException)
            { }
        }

        public void AddCopyLayer()
        {
            try
            {
                if (_document?.LayersService == null)
                {
                    return;
                }

                IMiplImage duplicateImage;
                // Only Image and Adjustment layers are duplicated; any other LayerType matches no
                // case and the call does nothing.
                switch (_document.CurrentLayer.LayerType)
                {
                    case LayerTypeEnum.Image:
                        // The copy is built from a freshly loaded image read from the current
                        // layer's cache file, so loading can be cancelled by the same token as the
                        // insert.
                        duplicateImage = _textureLoader.Value.LoadImage(_imageReader.Value, 
                            _document.CurrentLayer.CacheNameImageFile, false, false, _document.CancellationToken);
                        _document.LayersService.AddCopyImageLayerAfter(_document, _document.CurrentLayer,
                            duplicateImage, _document.CancellationToken, true);
                        break;
                    case LayerTypeEnum.Adjustment:
                        // Adjustment layers need no image; the service copies the current layer
                        // directly after itself.
                        _document.LayersService.AddCopyAdjustmentLayerAfter(_document, _document.CurrentLayer, _document.CancellationToken, true);
                        break;
                }
            }
            catch (OperationCanceledException)
            { }
        }

        public void SetBlendMode(uint layerID, MiplBlendMode blendMode)
        {
            try
            {
                if (_document?.LayersService == null)
                {
                    return;
                }

                _document.LayersService.SetBlendMode(_document, layerID, blendMode, _document.CancellationToken);
            }
            catch (OperationCanceledException)
            { }
        }

        /// <summary>
        /// Preview has no token and no catch, so it runs outside the cancellation scheme.
        /// ReturnBlendModeAfterPreview hands a blend mode back to the service for the same layer.
        /// </summary>
        public void PreviewBlendMode(uint layerID, MiplBlendMode blendMode)
        {
            if (_document?.LayersService == null)
            {
                return;
            }

            _document.LayersService.PreviewLayerBlendMode(_document, layerID, blendMode);
        }

        public void ReturnBlendModeAfterPreview(uint layerID, MiplBlendMode blendMode)
        {
            if (_document?.LayersService == null)
            {
                return;
            }

            _document.LayersService.ReturnBlendModeAfterPreview(_document, layerID, blendMode);
        }

        public void SetImageMapping(uint layerID, ImageMappingModes imageMapping)
        {
            try
            {
                if (_document?.LayersService == null)
                {
                    return;
                }

                _document.LayersService.SetImageMappingMode(_document, layerID, imageMapping, _document.CancellationToken);
            }
            catch (OperationCanceledException)
            { }
        }


        public void FillLayerMask(ILayer layer)
        {
            try
            {
                // The guard tests LayersService, while the call that follows goes to MasksService.
                if (_document?.LayersService == null)
                {
                    return;
                }
                // Mask operations take only the document and layer ID, with no cancellation token.
                _document.MasksService.FillMask(_document, layer.ID);
            }
            catch (OperationCanceledException)
            { }
        }

        public void InvertLayerMask(ILayer layer)
        {
            try
            {
                // No early return here: a null document or MasksService reaches this call
                // directly.
                _document.MasksService.InvertMask(_document, layer.ID);
            }
            catch (OperationCanceledException)
            { }
        }

        public void ClearLayerMask(ILayer layer)
        {
            try
            {
                if (_document?.LayersService == null)
                {
                    return;
                }

                _document.MasksService.ClearMask(_document, layer.ID);
            }
            catch (OperationCanceledException)
            { }
        }

        public void CopyLayerMask(ILayer layer)
        {
            try
            {
                if (_document?.MasksService == null)
                {
                    return;
                }

                // A layer without an ImageMask is skipped silently; the layer argument itself must
                // not be null.
                if (layer.ImageMask != null)
                {
                    _document.MasksService.CopyMask(_document, layer.ID);
                }

            }
            catch (OperationCanceledException)
            { }
        }

        public void PasteLayerMask(ILayer layer)
        {
            try
            {
                if (_document?.MasksService == null)
                {
                    return;
                }

                _document.MasksService.PasteMask(_document, layer.ID);
            }
            catch (OperationCanceledException)
            { }
        }

        public void ChangeLayerName(uint layerId, string newName)
        {
            try
            {
                if (_document?.LayersService == null)
                {
                    return;
                }

                _document.LayersService.SetLayerName(_document, layerId, newName, _document.CancellationToken);
            }
            catch (OperationCanceledException)
            { }
        }

        public bool IsCanPasteMask()
        {
            // Reports MasksService.CanCopy without a null check, so the document and its
            // MasksService must exist.
            return _document.MasksService.CanCopy;
        }

        /// <summary>
        /// Set once in the constructor; every operation targets this document.
        /// </summary>
        private readonly SydalinImageDocument _document;

        /// <summary>
        /// The amount is a fraction. The layer view model divides its percent value by 100, so 75
        /// arrives as 0.75.
        /// </summary>
        public void SetFiltersAmount(uint layerID, double amount)
        {
            try
            {
                if (_document?.LayersService == null)
                {
                    return;
                }

                _document.LayersService?.SetFiltersAmount(_document, layerID, amount, _document.CancellationToken);
            }
            catch (OperationCanceledException)
            { }
        }


        public void PreviewSetFiltersAmount(uint layerID, double amount)
        {
            // Null-conditional calls make this a no-op when the document or service is missing; no
            // token is passed.
            _document?.LayersService?.PreviewUpdateFiltersAmount(_document, layerID, amount);
        }

        /// <summary>
        /// Static and lazy: the container resolves these on the first image-layer duplicate, and
        /// all LayerModel instances then share them.
        /// </summary>
        private static readonly Lazy<ITextureLoader> _textureLoader = new Lazy<ITextureLoader>(() => IOContainer.Instance.Resolve<ITextureLoader>());
        private static readonly Lazy<IImageReaderWrapper> _imageReader = new Lazy<IImageReaderWrapper>(() => IOContainer.Instance.Resolve<IImageReaderWrapper>());
    }
}
