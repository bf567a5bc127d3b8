using System;
using Common.Core.Interfaces;
using MiplWrapper;

namespace Common.Core.Operations
{
    /// <summary>
    /// Writes the processing's image to a file; completion is reported through the callback.
    /// </summary>
    internal class ExportImageOperation : ProcessingOperation
    {
        private readonly MiplExportParameters _parameters;
        private readonly ImageProcessorSettingsWrapper _imageProcessorSettings;
        private readonly Action _callback;

        public ExportImageOperation(MiplExportParameters parameters, ImageProcessorSettingsWrapper imageProcessorSettings, Action callback)
        {
            _parameters = parameters;
            _imageProcessorSettings = imageProcessorSettings;
            _callback = callback;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            // A write that throws still reports completion, so the waiting export is released.
            try
            {
                processingManager?.ExportImage(_parameters, _imageProcessorSettings);
            }
            finally
            {
                _callback?.Invoke();
            }
        }
    }
}
