/*
 * Wraps one filters-group DTO as an item in a preset list and renders its preview against an
 * attached image document. Amount is stored on the DTO as a fraction and set here as a whole
 * percentage. Attaching a document builds a PresetUpdateDTO that pairs a preview synchronization,
 * the document and a clone of the DTO, then asks the presets service for a preview. Results come
 * back through PreviewUpdated and are raised as ImageSourceChanged only when they belong to the
 * current synchronization and were not cancelled.
 */
using System.Windows.Media.Imaging;

using Common.Core.Containers;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Models.Presets;
using Common.Files.Helpers;
using Common.Infrastructure.Extensions;
using Common.Localizer.Helpers;
using Common.PresetsList.Models.Interfaces;
using System;

namespace Common.PresetsList.Models {
    /// <summary>
    /// Preset model to work in preset lists. Wrapper over IFilterGroupDTO.
    /// </summary>
    public class PresetItemModel : IPresetItemModel {
        private readonly IPresetsService _presetService;
        protected PresetUpdateDTO _updateDTO;
        /// <summary>
        /// Synchronization whose preview was last delivered; cleared when the document changes, so
        /// the next request counts as new.
        /// </summary>
        private PreviewSynchronization _previewSynchronization;

        public event Action<BitmapSource> ImageSourceChanged;

        public PresetItemModel(IPresetsService presetsService, IFiltersGroupDTO dto) {
            _presetService = presetsService.OrThrowIfNull(nameof(presetsService));
            DTO = dto;
            Position = -1;
            // Snaps the stored amount to two decimals: 0.756 becomes Math.Round(75.6) = 76, stored
            // back as about 0.76.
            SetAmount((int)Math.Round(dto.Amount * 100));
        }

        public uint ID { get; }

        public IFiltersGroupDTO DTO { get; private set; }

        public int Position { get; set; }

        public bool IsUserPreset => DTO.IdGroup == 2;

        #region Public Methods

        public void SetAmount(int value) {
            DTO.Amount = value * 0.01;
        }

        public IImageDocument GetDocument() {
            return _updateDTO?.Document;
        }

        public void UpdateDocument(PreviewSynchronization previewSynchronization, IImageDocument document) {
            // Clearing this lets the new document's preview be requested even if the same
            // synchronization delivered before.
            _previewSynchronization = null;
            if (!ReferenceEquals(_updateDTO, null)) {
                // Unsubscribes before dropping the old update DTO so its late results cannot reach
                // this item.
                _updateDTO.PreviewUpdated -= OnPreviewUpdated;
                _updateDTO = null;
            }

            if (!ReferenceEquals(document, null)) {
                _updateDTO = new PresetUpdateDTO(previewSynchronization, document, DTO.Clone());
                _updateDTO.PreviewUpdated += OnPreviewUpdated;
                UpdatePreviewPreset();
                return;
            }

            _updateDTO = null;
        }

        public bool GetIsCurrentPreset() {
            // Any missing link in the chain yields null on the left before comparing with this
            // preset's Uuid.
            return _updateDTO?.Document?.CurrentLayer?.FiltersGroup?.Uuid == DTO.Uuid;
        }

        public void UpdatePreviewPreset(PreviewSynchronization previewSynchronization) {
            if (_updateDTO != null) {
                var document = _updateDTO?.Document;
                // Compares against the last delivered synchronization, so a synchronization that
                // has already produced a preview is not requested again.
                var isUpdateDocument = !ReferenceEquals(_previewSynchronization, previewSynchronization);
                if (document != null && isUpdateDocument) {
                    _updateDTO.PreviewUpdated -= OnPreviewUpdated;

                    _updateDTO = new PresetUpdateDTO(previewSynchronization, document, DTO.Clone());
                    _updateDTO.PreviewUpdated += OnPreviewUpdated;
                    UpdatePreviewPreset();
                }
            }
        }

        public void ShowInfolder() {
            // Selects the preset file in the file system browser rather than opening it.
            FileSystemHelper.FileSelect(DTO.PresetFilePath);
        }

        public string GetPresetDialogFilter() {
            var extension = AppStorages.AppSettings.GetPresetExtension(true);
            var nameExtension = TranslatorExtension.Translate("<AppName> Look File");
            // Builds a file-dialog filter in the "description (*ext)|*ext" form.
            var filter = $"{nameExtension} (*{extension})|*{extension}";
            return filter;
        }

        public void UpdateFiltersGroup(IFiltersGroupDTO filtersGroupDTO) {
            DTO = filtersGroupDTO;
        }

        public void ForceUpdatedPreview(BitmapSource image) {
            // Raises the image directly, bypassing the synchronization and cancellation checks in
            // OnPreviewUpdated.
            ImageSourceChanged?.Invoke(image);
        }
        #endregion

        #region protecteds
        protected virtual void OnPreviewUpdated(PresetUpdateResult result) {
            var previewSynchronization = result.PreviewSynchronization;
            // Results from a replaced update DTO carry an older synchronization and are discarded
            // here.
            if (!ReferenceEquals(_updateDTO?.PreviewSynchronization, previewSynchronization)) {
                // Inconsistent Preview handler/document!
                return;
            }

            var cancel = previewSynchronization.PreviewCancellationToken.IsCancellationRequested;
            if (!cancel) {
                // Records the delivered synchronization; later calls with the same one skip a new
                // request.
                _previewSynchronization = _updateDTO.PreviewSynchronization;
                ImageSourceChanged?.Invoke(result.Image);
            }
        }

        private void UpdatePreviewPreset() {
            if (_updateDTO?.Document != null && !ReferenceEquals(_previewSynchronization, _updateDTO.PreviewSynchronization)) {
                UpdatePresetPreview(_presetService, _updateDTO);
            }
        }

        protected virtual void UpdatePresetPreview(IPresetsService presetsService, PresetUpdateDTO updateDTO) {
            // Only issues the request; results arrive through the PreviewUpdated subscription
            // handled by OnPreviewUpdated.
            presetsService.GetPreviewForPreset(updateDTO);
        }
        #endregion
    }
}
