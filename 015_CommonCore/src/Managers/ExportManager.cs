/*
 * Exports the current image while blocking the calling thread on a ManualResetEventSlim until the
 * export reports completion. Each ExportImage overload stores its arguments in fields and queues a
 * pause operation on the main processing. The callback there copies the main processing, adds an
 * export-only sharpening filter to the copy and queues the export on it.
 * OnExportProsessingFinished raises the event, clears state, unregisters the copy and releases the
 * waiting caller. All state sits in shared fields, so exports on one instance must not overlap.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Interfaces.Settings;
using Common.Core.Models.Export;
using Common.Core.Operations;
using Common.Core.Operations.Layers;
using Common.Core.Processing.RenderSettings;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using MiplWrapper;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Common.Core.Managers
{
    public class ExportManager : IExportManager
    {
        private IProcessingManager _processingManager;
        private IImageStorage _imageStorage;
        private ManualResetEventSlim _resetRenderImage;
        private IProcessing _copyProcessing;
        private IProcessingSettings _processingSettings;
        private ExportSettingsHelper _exportSettingsHelper;
        private System.Drawing.Size _resultSize;
        private ILayer _layer;
        private IFilterDTO _sharpeningFilterOnExport;
        private ExportExtraFilterModel _exportExtraFilterModel;
        private MiplExportParameters _parameters;
        private List<ILayer> _layers;
        /// <summary>
        /// Filter name passed to CreateFilter together with the caller's effects to build the
        /// sharpening filter.
        /// </summary>
        private const string SHARPENING = "MicroSharpnessAdjustmentLayer";

        public event Action ExportProsessingFinished;

        public ExportManager(IProcessingManager processingManager, IImageStorage imageStorage,
            IProcessingSettings processingSettings,
            INumberGeneratorService numberGenerator,
            IFiltersInfo filtersInfo)
        {
            _processingSettings = processingSettings.OrThrowIfNull(nameof(processingSettings));
            _processingManager = processingManager.OrThrowIfNull(nameof(processingManager));
            _imageStorage = imageStorage.OrThrowIfNull(nameof(imageStorage));
            _exportExtraFilterModel = new ExportExtraFilterModel(numberGenerator, filtersInfo);
            Init();
        }

        /// <summary>
        /// Reset before queueing so that a Set left from an earlier export cannot release this wait
        /// early; the method returns only after OnExportProsessingFinished runs.
        /// </summary>
        public void ExportImage(MiplExportParameters parameters, System.Drawing.Size size, ILayer layer,
            List<KeyValuePair<string, double>> effectsForSharpen)
        {
            _resultSize = size;
            _sharpeningFilterOnExport = _exportExtraFilterModel.CreateFilter(SHARPENING, effectsForSharpen);
            _layer = layer;
            _parameters = parameters;
            _resetRenderImage.Reset();
            var operation = new PauseOperation<bool>(ExportProcessing);
            _processingManager.EnqueueOperationMainAsync(operation);
            _resetRenderImage.Wait();
        }

        /// <summary>
        /// Same flow as the single-layer overload, but the layer list is handed to the layered
        /// export operation.
        /// </summary>
        public void ExportImage(MiplExportParameters parameters, System.Drawing.Size size, List<ILayer> layers, ILayer layer,
            List<KeyValuePair<string, double>> effectsForSharpen)
        {
            _resultSize = size;
            _sharpeningFilterOnExport = _exportExtraFilterModel.CreateFilter(SHARPENING, effectsForSharpen);
            _layer = layer;
            _layers = layers;
            _parameters = parameters;
            _resetRenderImage.Reset();
            var operation = new PauseOperation<bool>(ExportLayeredProcessing);
            _processingManager.EnqueueOperationMainAsync(operation);
            _resetRenderImage.Wait();
        }

        private void Init()
        {
            _resetRenderImage = new ManualResetEventSlim();
            _exportSettingsHelper = new ExportSettingsHelper();
        }

        private void CleanCopyProcessing()
        {
            _processingManager.UnregisterProcessing(_copyProcessing);
            _copyProcessing = null;
        }

        /// <summary>
        /// Runs on the main processing. The copy is kept in _copyProcessing so the finish callback
        /// can unregister it, and the sharpening filter is added to the copy only.
        /// </summary>
        private bool ExportLayeredProcessing(IProcessingExtended processingMain)
        {
            _copyProcessing = _processingManager.CreateCopyProcessing(processingMain,
                ProcessingTypeEnum.CopyMain, _processingSettings);

            _exportExtraFilterModel.AddFilterToProcessing(_copyProcessing, _layer, _sharpeningFilterOnExport, _layer.ID);

            _copyProcessing.EnqueueOperation(new ExportLayeredImageOperation(_parameters,
                _exportSettingsHelper.CreateRenderSettingForExport(_imageStorage, _resultSize).ImageProcessorSettings,
                _layers, OnExportProsessingFinished));

            return true;
        }

        private bool ExportProcessing(IProcessingExtended processingMain)
        {
            _copyProcessing = _processingManager.CreateCopyProcessing(processingMain,
                ProcessingTypeEnum.CopyMain, _processingSettings);

            _exportExtraFilterModel.AddFilterToProcessing(_copyProcessing, _layer, _sharpeningFilterOnExport, _layer.ID);

            // Export settings are built from the storage and the requested result size, not from
            // the on-screen render.
            ImageProcessorSettingsWrapper settingsForExport = _exportSettingsHelper
                .CreateRenderSettingForExport(_imageStorage, _resultSize).ImageProcessorSettings;

            _copyProcessing.EnqueueOperation(new ExportImageOperation(_parameters, settingsForExport, OnExportProsessingFinished));

            return true;
        }

        /// <summary>
        /// Listeners are notified and the fields cleared before Set, so the blocked ExportImage
        /// returns only after cleanup.
        /// </summary>
        private void OnExportProsessingFinished()
        {
            ExportProsessingFinished?.Invoke();
            _parameters = null;
            _layer = null;
            CleanCopyProcessing();
            _resetRenderImage.Set();
        }
    }
}
