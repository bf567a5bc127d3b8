/*
 * Applies layer edits to an image document through ILayersManager. For committed edits it appends
 * a translated, named step to undo history and often sends an analytics event tagged with the
 * trial-license flag. The Preview* methods forward to the manager without history, so a change can
 * be shown before the matching Set* method commits it. Most methods call the manager first and
 * build the history label afterwards, so they read the document's layers and CurrentLayer in their
 * changed state. Clone-and-stamp, merge and stamp take a rendered image from the manager, add it
 * to the document's cache and insert it as a new image layer.
 */
using Common.Core.DataModels;
using Common.Core.DataModels.Parameters;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Managers;
using Common.Core.Models.History;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics.Special;
using Common.Licensing.Models;
using Common.Localizer.Helpers;
using Common.Web.Interfaces;
using MiplWrapper;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Common.Core.Services
{
    public class LayersService : ILayersService
    {
        private HistoryService _historyService;
        private ILayersManager _layersManager;
        private readonly IAnalyticsHelper _analyticsHelper;

        /// <summary>
        /// Upper bound used by CanAddNewLayer: a document holding 20 or more layers reports that no
        /// further layer can be added.
        /// </summary>
        private static int MaxLayersCount => 20;

        public LayersService(HistoryService historyService, ILayersManager layersManager, IAnalyticsHelper analyticsHelper)
        {
            _historyService = historyService.OrThrowIfNull(nameof(historyService));
            _layersManager = layersManager.OrThrowIfNull(nameof(layersManager));
            _analyticsHelper = analyticsHelper;
        }

        /// <summary>
        /// Targets the current layer by delegating to SetFiltersAmount, which records the history
        /// step.
        /// </summary>
        public void SetCurrentFiltersAmount(IImageDocument document, double amount, CancellationToken cancellationToken)
        {
            this.SetFiltersAmount(document, document.CurrentLayer.ID, amount, cancellationToken);
        }

        /// <summary>
        /// Preview only, with no history; the committed value goes through SetFiltersAmount.
        /// </summary>
        public void PreviewUpdateFiltersAmount(IImageDocument document, uint layerID, double amount)
        {
            _layersManager.PreviewSetFiltersAmount(document, layerID, amount);
        }

        /// <summary>
        /// Targets the current layer via SetLayerOpacity, which records the history step.
        /// </summary>
        public void SetCurrentLayerOpacity(IImageDocument document, double opacity, CancellationToken cancellationToken)
        {
            this.SetLayerOpacity(document, document.CurrentLayer.ID, opacity, cancellationToken);
        }

        /// <summary>
        /// Preview only, with no history; commit through SetLayerOpacity.
        /// </summary>
        public void PreviewUpdateOpacity(IImageDocument document, uint layerID, double opacity)
        {
            _layersManager.PreviewSetOpacity(document, layerID, opacity);
        }

        /// <summary>
        /// Switching layout records no history step, unlike SetCurrentLayer.
        /// </summary>
        public void SetCurrentLayout(IImageDocument document, uint layoutID)
        {
            _layersManager.SetCurrentLayout(document, layoutID);
        }

        public void SetBlendMode(IImageDocument document, uint layerID, MiplBlendMode blendMode, CancellationToken cancellationToken)
        {
            _layersManager.SetLayerBlendMode(document, layerID, blendMode);
            // The label uses the first layer whose ID matches. If no layer has layerID,
            // FirstOrDefault yields null and reading Name throws after the manager has already
            // changed the blend mode, so no history or analytics follow.
            var name = string.Format(TranslatorExtension.Translate("{0}: Blend"), document.Layers.FirstOrDefault(x => x.ID == layerID).Name);
            // The translated blend-mode name becomes the step's type text, and the untranslated
            // name is sent as the analytics detail.
            _historyService.AddStep(name, cancellationToken, blendMode.ToString().Translate(), true);
            _analyticsHelper.SendAnalyticsAsync(AnalyticsEventsEnum.LayerBlendSelected, LicenseChecker.Instance.IsTrial, blendMode.ToString());
        }

        public void PreviewLayerBlendMode(IImageDocument document, uint layerID, MiplBlendMode blendMode)
        {
            _layersManager.PreviewLayerBlendMode(document, layerID, blendMode);
        }

        public void PreviewFilterBlendMode(IImageDocument document, uint layerID, uint filterID, MiplBlendMode blendMode)
        {
            _layersManager.PreviewFilterBlendMode(document, layerID, filterID, blendMode);
        }

        /// <summary>
        /// Puts back the given blend mode after a preview, without touching history.
        /// </summary>
        public void ReturnBlendModeAfterPreview(IImageDocument document, uint layerID, MiplBlendMode blendMode)
        {
            _layersManager.ReturnBlendModeAfterPreview(document, layerID, blendMode);
        }

        public void SetFiltersAmount(IImageDocument document, uint layerID, double amount, CancellationToken cancellationToken)
        {
            _layersManager.SetFiltersAmount(document, layerID, amount);
            // Amount is scaled to percent and truncated, so 0.456 becomes 45. The label names the
            // current layer, not the layer identified by layerID.
            var name = string.Format(TranslatorExtension.Translate("{0}: Adjustments Amount + {1}"), document.CurrentLayer.Name, ((int)(amount * 100)));
            _historyService.AddStep(name, cancellationToken, isActive: true);
        }

        public void SetLayerOpacity(IImageDocument document, uint layerID, double opacity, CancellationToken cancellationToken)
        {
            _layersManager.SetLayerOpacity(document, layerID, opacity);
            // As in SetFiltersAmount, the label names the current layer rather than the one
            // identified by layerID.
            var name = string.Format(TranslatorExtension.Translate("{0}: Image Opacity"), document.CurrentLayer.Name);
            // Opacity becomes a "+N" label rounded to the nearest percent.
            var type = string.Format("+{0}", (int)Math.Round(opacity * 100));
            // Math.Round uses round-half-to-even by default, so 0.456 gives "+46" while 0.125
            // gives "+12". SetFiltersAmount would truncate 0.456 to 45.
            _historyService.AddStep(name, cancellationToken, type, true);
        }

        public void PrepareFilterDodgeBurn(IImageDocument document, uint layerID, uint filterDodgeBurnID)
        {
            _layersManager.PrepareFilterDodgeBurn(document, layerID, filterDodgeBurnID);
        }

        public void RemoveLayer(IImageDocument document, uint layerID, CancellationToken cancellationToken)
        {
            // The layer is looked up before removal so its name and LayerType are still available
            // for the label and analytics. If no layer matches, Find returns null and the next
            // line throws before anything is removed.
            var layer = document.Layers.ToList().Find(x => x.ID == layerID);
            var name = layer.Name;
            _layersManager.RemoveLayer(document, layer.ID);
            var text = string.Format(TranslatorExtension.Translate("Layer {0}: Deleted"), name);
            _historyService.AddStep(text, cancellationToken, isActive: true);
            _analyticsHelper.SendAnalyticsAsync(AnalyticsEventsEnum.LayerRemoved, LicenseChecker.Instance.IsTrial, layer.LayerType.ToString());
        }

        public void AddAdjustmentLayerAfterCurrent(IImageDocument document, CancellationToken cancellationToken)
        {
            // The label is built from document.CurrentLayer as it stands after the manager has
            // added the layer.
            _layersManager.AddAdjustmentLayerAfterCurrent(document, cancellationToken);
            var name = string.Format(TranslatorExtension.Translate("{0}: Added Layer"), document.CurrentLayer.Name);
            _historyService.AddStep(name, cancellationToken, isActive: true);
            _analyticsHelper.SendAnalyticsAsync(AnalyticsEventsEnum.LayerAddedNewAdjustmentLayer, LicenseChecker.Instance.IsTrial);
        }

        public ILayer AddImageLayerAfterCurrent(IImageDocument document, IMiplImage image, string layerName, 
                                                string fileName, CancellationToken cancellationToken, bool writeHistory = true)
        {
            // The file is registered in the document's cache first, and the returned full file
            // name, not the caller's fileName, is what the manager receives.
            var fullFilename = document.CacheManager.AddImageFileToCache(fileName, false);
            var layer = _layersManager.AddImageLayerAfterCurrent(document, image, layerName, fullFilename, cancellationToken);
            // With writeHistory false no history step is recorded, but the analytics event below
            // is still sent.
            if (writeHistory)
            {
                var name = string.Format(TranslatorExtension.Translate("{0}: Added Image Layer"), document.CurrentLayer.Name);
                _historyService.AddStep(name, cancellationToken, isActive: true);
            }
            _analyticsHelper.SendAnalyticsAsync(AnalyticsEventsEnum.LayerAddedNewImageLayer, LicenseChecker.Instance.IsTrial);
            return layer;
        }

        public void AddCopyImageLayerAfter(IImageDocument document, ILayer layerToCopy, IMiplImage image, 
                                           CancellationToken cancellationToken, bool writeHistory = true)
        {
            _layersManager.AddCopyImageLayerAfter(document, layerToCopy, image, cancellationToken);
            // Neither duplicate method sends analytics; writeHistory controls only the history
            // step.
            if (writeHistory)
            {
                var name = string.Format(TranslatorExtension.Translate("{0}: Added Duplicate Layer"), document.CurrentLayer.Name);
                _historyService.AddStep(name, cancellationToken, isActive: true);
            }
        }

        public void AddCopyAdjustmentLayerAfter(IImageDocument document, ILayer layerToCopy, CancellationToken cancellationToken, bool writeHistory = true)
        {
            _layersManager.AddCopyAdjustmentLayerAfter(document, layerToCopy, cancellationToken);
            if (writeHistory)
            {
                var name = string.Format(TranslatorExtension.Translate("{0}: Added Duplicate Layer"), document.CurrentLayer.Name);
                _historyService.AddStep(name, cancellationToken, isActive: true);
            }
        }

        public void SetCurrentLayer(IImageDocument document, uint layerID, CancellationToken cancellationToken)
        {
            // The layer is fetched before switching so its name is at hand. This label is built by
            // plain concatenation and is not passed through the translator.
            var layer = _layersManager.GetLayer(document, layerID);
            _layersManager.SetCurrentLayer(document, layerID);
            var name = layer.Name + ": Activated";
            _historyService.AddStep(name, cancellationToken, isActive: true);
        }

        public void ChangeLayerEnabled(IImageDocument document, uint layerID, CancellationToken cancellationToken)
        {
            var layer = _layersManager.GetLayer(document, layerID);
            _layersManager.ChangeLayerEnabled(document, layerID);
            // LayerEnabled is read after the toggle from the layer object fetched before it. The
            // label is "Enabled" when that property equals Enable and "Disabled" otherwise.
            var name = string.Format((layer.LayerEnabled == LayerEnabledEnum.Enable) 
                        ? TranslatorExtension.Translate("{0}: Enabled")
                        : TranslatorExtension.Translate("{0}: Disabled"), layer.Name);
            _historyService.AddStep(name, cancellationToken, isActive: true);
        }

        public void MoveLayer(IImageDocument document, uint layerID, uint moveOverLayerID, CancellationToken cancellationToken)
        {
            _layersManager.MoveLayer(document, layerID, moveOverLayerID);
            // The layer list is read again after the move so the label reports the new position.
            // IndexOf is zero-based, so a layer now third in the list is shown as position 3.
            var layers = document.Layers.ToList();
            var layer = layers.Find(x => x.ID == layerID);
            var name = string.Format(TranslatorExtension.Translate("{0}: Moved to Position    {1}"), layer.Name, layers.IndexOf(layer) + 1);
            _historyService.AddStep(name, cancellationToken, isActive: true);
        }

        public ILayer GetCurrentLayer(IImageDocument document)
        {
            return document.CurrentLayer;
        }

        public ILayout GetCurrentLayout(IImageDocument document)
        {
            return document.CurrentLayout;
        }

        /// <summary>
        /// Returns the filter only if the manager finds one, whereas the next method may create it.
        /// </summary>
        public IFilterDTO GetLensCorrectionFilter(IImageDocument document, uint layerID, CancellationToken cancellationToken)
        {
            return _layersManager.GetLensCorrectionFilter(document, layerID, cancellationToken);
        }

        public IFilterDTO GetOrCreateLensCorrectionFilter(IImageDocument document, uint layerID, CancellationToken cancellationToken)
        {
            return _layersManager.GetOrCreateLensCorrectionFilter(document, layerID, cancellationToken);
        }

        public bool IsCanContainLensCorrectionFilter(IImageDocument document, uint layerID)
        {
            return _layersManager.IsCanContainLensCorrectionFilter(document, layerID);
        }

        /// <summary>
        /// This and the following method forward to the manager unchanged and record no history.
        /// </summary>
        public void SetAllFilterDisableForExtraFilter(IImageDocument document, uint layerID)
        {
            _layersManager.SetAllFilterDisableForExtraFilter(document, layerID);
        }

        public void SetAllFilterEnableForExtraFilter(IImageDocument document, uint layerID)
        {
            _layersManager.SetAllFilterEnableForExtraFilter(document, layerID);
        }

        public IFilterDTO GetFilterDodgeBurn(IFilterDTO filterDodgeBurn)
        {
            return _layersManager.GetFilterDodgeBurn(filterDodgeBurn);
        }

        public void SetShowHotPixels(IImageDocument document, bool show)
        {
            _layersManager.SetShowHotPixels(document, show);
        }

        public void SetShowColdPixels(IImageDocument document, bool show)
        {
            _layersManager.SetShowColdPixels(document, show);
        }

        public async Task SetLuminosityMaskAsync(IImageDocument document, uint layerID, CancellationToken cancellationToken)
        {
            // The history step is written only after the mask has been created. The analytics
            // send, tagged with the document's Guid, is not awaited.
            await _layersManager.SetLuminosityMaskAsync(document, layerID);
            var text = TranslatorExtension.Translate("Luminosity Mask: Created");
            _historyService.AddStep(text, cancellationToken, isActive: true);
            _analyticsHelper.SendAnalyticsAsync(AnalyticsEventsEnum.CreateLuminosityMask, LicenseChecker.Instance.IsTrial, null, document.Guid).DontAwait();
        }

        public Task<uint> PrepareCloneAndStampAsync(IImageDocument document, uint operateOnLayerID, CancellationToken cancellationToken)
        {
            // Forwards with named arguments and returns the manager's uint result unchanged.
            return _layersManager.PrepareCloneAndStampAsync(document : document,
                                                            operateOnLayerID : operateOnLayerID, 
                                                            cancellationToken: cancellationToken);
        }

        public async Task CompleteCloneAndStampAsync(IImageDocument document, uint cloneAndStampLayerID, string layerName, 
                                                     CancellationToken cancellationToken)
        {
            // A null result skips everything below: nothing is cached, the layer is not completed,
            // and no history or analytics are written.
            var image = await _layersManager.GetCloneAndStampResultAsync(document);
            
            if (image != null)
            {
                // The image is cached first so the resulting cache ID can be passed with the image
                // when the clone-and-stamp layer is completed.
                var cacheID = document.CacheManager.AddMiplImageToCache(image);
                await _layersManager.CompleteCloneAndStampAsync(document, cloneAndStampLayerID, image, layerName, cacheID, cancellationToken);
                var text = TranslatorExtension.Translate("Clone And Stamp: Apply");
                _historyService.AddStep(text, cancellationToken, isActive: true);
                _analyticsHelper.SendAnalyticsAsync(AnalyticsEventsEnum.CloneStampToolApply, LicenseChecker.Instance.IsTrial).DontAwait();
            }
        }

        public Task CancelCloneAndStampAsync(IImageDocument document, uint cloneAndStampLayerID, CancellationToken cancellationToken)
        {
            // Analytics is sent first and not awaited. The returned task is the manager's
            // cancellation only.
            _analyticsHelper.SendAnalyticsAsync(AnalyticsEventsEnum.CloneStampToolCancel, LicenseChecker.Instance.IsTrial);
            return _layersManager.CancelCloneAndStampAsync(document, cloneAndStampLayerID, cancellationToken);
        }

        public async Task MergeLayersAsync(IImageDocument document, bool onlyVisible, CancellationToken cancellationToken)
        {
            // The image is produced from the current layer stack and cached before any layer is
            // removed.
            var image = await _layersManager.GetStampLayersResultAsync(document);
            var fullFileName = document.CacheManager.AddMiplImageToCache(image);

            // BeginUpdate and EndUpdate bracket the remove-and-add so they act as one update. An
            // exception between them still closes the update.
            _layersManager.BeginUpdate();
            try
            {
                // RemoveLayers returns a layer ID, which is used as the anchor after which the
                // merged layer is inserted.
                var currentLayerID = _layersManager.RemoveLayers(document, onlyVisible);

                // The merged layer gets the first free "Merged Layer N" name, the cached file name
                // and Fill mapping.
                _layersManager.AddImageLayerAfterLayer(document, 
                                                       new AddImageLayerParameters(image,
                                                                                   GetMergedLayerName(document),
                                                                                   fullFileName,
                                                                                   currentLayerID,
                                                                                   ImageMappingModes.Fill,
                                                                                   true), cancellationToken);
            }
            finally
            {
                _layersManager.EndUpdate(document);
            }

            // The label is read after EndUpdate, so it names the current layer as it stands after
            // the merge.
            var name = string.Format(TranslatorExtension.Translate("{0}: Added Merged Layer "), document.CurrentLayer.Name);
            _historyService.AddStep(name, cancellationToken, isActive: true);
        }

        public async Task StampLayers(IImageDocument document, CancellationToken cancellationToken)
        {
            // Unlike MergeLayersAsync, stamping removes no layers and uses no update bracket. It
            // inserts the composite after the current layer.
            var image = await _layersManager.GetStampLayersResultAsync(document); 
            var fullFileName = document.CacheManager.AddMiplImageToCache(image);

            _layersManager.AddImageLayerAfterLayer(document, new AddImageLayerParameters(image,
                                                                                         TranslatorExtension.Translate("Stamped Layer"),
                                                                                         fullFileName,
                                                                                         document.CurrentLayer.ID,
                                                                                         ImageMappingModes.Fill,
                                                                                         true), cancellationToken);

            var name = string.Format(TranslatorExtension.Translate("{0}: Added Stamped Layer"), document.CurrentLayer.Name);
            _historyService.AddStep(name, cancellationToken, isActive: true);
            _analyticsHelper.SendAnalyticsAsync(AnalyticsEventsEnum.LayerAddedStampedLayer, LicenseChecker.Instance.IsTrial).DontAwait();
        }

        public void SetImageMappingMode(IImageDocument document, uint layerId, ImageMappingModes imageMappingMode, CancellationToken cancellationToken)
        {
            _layersManager.SetImageMappingMode(document, layerId, imageMappingMode, false);
            // The label names the current layer rather than the layer identified by layerId, and
            // shows the mapping mode's enum name untranslated.
            var name = string.Format(TranslatorExtension.Translate("{0}: Texture Scale Mode Changed to {1}"), document.CurrentLayer.Name, imageMappingMode);
            _historyService.AddStep(name, cancellationToken, isActive: true);
        }

        public Task<TransformPreparedImages> PrepareTransformAsync(IImageDocument document, uint layerId)
        {
            return _layersManager.PrepareTransformAsync(document, layerId);
        }

        public async Task SetTransformMatrixAsync(IImageDocument document, uint layerId, System.Windows.Media.Matrix matrix, CancellationToken cancellationToken)
        {
            var parameters = new SetTransformMatrixParameters { LayerID = layerId, Matrix = matrix };
            // The history step follows only once the manager's wait-for-render call has completed.
            await _layersManager.SetTransformMatrixWaitRenderAsync(document, parameters, cancellationToken);
            // The two parts are translated separately and joined with ": ".
            var text = TranslatorExtension.Translate("Free Transform") + ": " + TranslatorExtension.Translate("Apply");
            _historyService.AddStep(text, cancellationToken, isActive: true);
            _analyticsHelper.SendAnalyticsAsync(AnalyticsEventsEnum.FreeTransformToolApply, LicenseChecker.Instance.IsTrial).DontAwait();
        }

        /// <summary>
        /// Cancelling the transform only reports to analytics and changes no layer.
        /// </summary>
        public Task CancelTransformAsync()
        {
            return _analyticsHelper.SendAnalyticsAsync(AnalyticsEventsEnum.FreeTransformToolCancel, LicenseChecker.Instance.IsTrial);
        }

        /// <summary>
        /// Picks the smallest N starting at 1 for which "Merged Layer N" is not already a layer
        /// name. For existing names "Merged Layer 1" and "Merged Layer 3" it returns "Merged Layer
        /// 2". List.Contains compares strings exactly and case-sensitively.
        /// </summary>
        private string GetMergedLayerName(IImageDocument document)
        {
            var index = 1;
            var layersNames = document.Layers.Select(x => x.Name).ToList();
            while ((layersNames.Contains("Merged Layer " + index)))
                index++;
            string name = $"Merged Layer {index}";
            return name;
        }

        public void SetLayerName(IImageDocument document, uint layerId, string name, CancellationToken cancellationToken)
        {
            _layersManager.SetLayerName(document, layerId, name);
            // The step label "Rename" is not translated, and the new name is passed as the step's
            // type text.
            _historyService.AddStep("Rename", cancellationToken, name, true);
        }

        public bool CanAddNewLayer(IImageDocument document)
        {
            // Any null dependency or layer list makes this false. With a cap of 20, a count of 19
            // returns true and a count of 20 returns false.
            return (_layersManager != null &&
                    document.Layers != null &&
                    document.Layers.Count < MaxLayersCount);
        }

        public void BackupDisableColdHotPixels(IImageDocument document)
        {
            // This and the next three methods use ?. so that a null manager makes them no-ops.
            // None of them records history.
            _layersManager?.BackupDisableColdHotPixels(document);
        }

        public void RestoreColdHotPixels(IImageDocument document)
        {
            _layersManager?.RestoreColdHotPixels(document);
        }

        public void SaveColdHotPixels()
        {
            _layersManager?.SaveColdHotPixels();
        }

        public void DisableColdHotPixels(IImageDocument document)
        {
            _layersManager?.DisableColdHotPixels(document);
        }
    }
}
