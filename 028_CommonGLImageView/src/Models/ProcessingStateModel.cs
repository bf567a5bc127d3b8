using System;
using Common.Core.Events.DocumentEvents;
using Common.Infrastructure.Logics;
using Prism.Events;

namespace Common.GLImageView.Models
{
    /// <summary>
    /// Tells whether the document is being rendered, from the render start and finish events.
    /// </summary>
    public class ProcessingStateModel
    {
        public event Action<bool> ImageProcessingStateChanged;

        public ProcessingStateModel()
        {
            var eventAggregator = EventContainer.EventInstance.EventAggregator;
            eventAggregator.GetEvent<RenderStarted>().Subscribe(() => ImageProcessingStateChanged?.Invoke(true), ThreadOption.UIThread, true);
            eventAggregator.GetEvent<RenderFinished>().Subscribe(() => ImageProcessingStateChanged?.Invoke(false), ThreadOption.UIThread, true);
        }
    }
}
