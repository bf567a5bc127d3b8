/*
 * Exports the given layers with export parameters and processor settings, then invokes a
 * completion callback. The layer list is stored as the same reference the caller passed, so
 * changes the caller makes before execution are seen by the export. A null callback is skipped
 * through the null-conditional call.
 */
using System;
using System.Collections.Generic;
using Common.Core.Interfaces;
using MiplWrapper;

namespace Common.Core.Operations.Layers
{
    internal class ExportLayeredImageOperation : ProcessingOperation
    {
        private readonly MiplExportParameters _parameters;
        private readonly ImageProcessorSettingsWrapper _imageProcessorSettings;
        private readonly List<ILayer> _layers;
        private readonly Action _callback;

        public ExportLayeredImageOperation(MiplExportParameters parameters, ImageProcessorSettingsWrapper imageProcessorSettings, List<ILayer> layers, Action callback)
        {
            _parameters = parameters;
            _imageProcessorSettings = imageProcessorSettings;
            _layers = layers;
            _callback = callback;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            // The callback runs even when the manager is null or the write throws, so the waiting
            // export is released.
            try
            {
                processingManager?.ExportImage(_parameters, _imageProcessorSettings, _layers);
            }
            finally
            {
                _callback?.Invoke();
            }
        }
    }
}
