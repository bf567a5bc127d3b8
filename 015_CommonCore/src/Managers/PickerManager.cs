/*
 * Passes picker requests for a document to a PickerUpdateModel and republishes each preview matrix
 * that the model reports as a PreviewMatrixDataChanged event on the shared aggregator.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Settings;
using Common.Core.Models.Picker;
using static Common.Infrastructure.Events.PickerEvents;
using Common.Infrastructure.Logics;
using MiplWrapper;
using Prism.Events;

namespace Common.Core.Managers
{
    public class PickerManager : IDisposable
    {
        private readonly IEventAggregator _eventAggregator;

        private readonly PickerUpdateModel _pickerUpdateModel;

        public PickerManager(IProcessingSettings processingSettings)
        {
            // A null argument raises ArgumentException rather than ArgumentNullException.
            IProcessingSettings settings = processingSettings ?? throw new ArgumentException("ProcessingSettings is null", nameof(processingSettings));
            _eventAggregator = EventContainer.EventInstance.EventAggregator;

            _pickerUpdateModel = new PickerUpdateModel(settings);
            // The model reports matrix changes through this delegate, which forwards each list of
            // colours to subscribers of the event.
            _pickerUpdateModel.PreviewMatrixDataChanged = OnPreviewMatrixDataChanged;
        }

        public void UpdatePickerPosition(IImageDocument document, Point pixelPosition)
        {
            _pickerUpdateModel?.GetPickerMatrix(document, pixelPosition);
        }

        public Task<bool> StartUpdateAsync(IImageDocument document)
        {
            return _pickerUpdateModel?.StartUpdateAsync(document);
        }

        public void StopUpdate(IImageDocument document)
        {
            _pickerUpdateModel?.StopUpdate(document);
        }

        public void Dispose()
        {
        }

        private void OnPreviewMatrixDataChanged(List<ColorData> matrix)
        {
            _eventAggregator.GetEvent<PreviewMatrixDataChanged>().Publish(matrix);
        }
    }
}
