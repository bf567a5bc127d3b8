/*
 * Forwards colour-picker work to PickerManager: moving the picker to a pixel, starting updates
 * asynchronously and returning the manager's bool result, and stopping updates. Each call passes
 * the document through unchanged.
 */
using System.Drawing;
using System.Threading.Tasks;
using Common.Core.Managers;
using Common.Infrastructure.Logics;
using Prism.Events;

namespace Common.Core.Services
{
    public class PickerService
    {
        private readonly PickerManager _pickerManager;
        private readonly Interfaces.ILayersManager _layersManager;

        private readonly IEventAggregator _eventAggregator;

        public PickerService(PickerManager pickerManager, Interfaces.ILayersManager layersManager)
        {
            _pickerManager = pickerManager;
            _layersManager = layersManager;

            // Taken from the shared event container rather than passed to the constructor.
            this._eventAggregator = EventContainer.EventInstance.EventAggregator;
        }

        public void UpdatePickerPosition(Interfaces.IImageDocument document, Point pixelPosition)
        {
            _pickerManager.UpdatePickerPosition(document, pixelPosition);
        }

        public Task<bool> StartUpdateAsync(Interfaces.IImageDocument document)
        {
            return _pickerManager.StartUpdateAsync(document);
        }

        public void StopUpdate(Interfaces.IImageDocument document)
        {
            _pickerManager.StopUpdate(document);
        }
    }
}
