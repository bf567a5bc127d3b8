/*
 * Carries a document, a preset and a preview synchronization object for a preset preview update,
 * and raises PreviewUpdated through a dispatcher resolved from the container. The public
 * constructor chains to the protected one first, so the dispatcher is resolved before the other
 * members are set.
 */
using System;

using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Models.Presets;
using Common.Infrastructure.ApplicationEnvironment;

using Unity;

namespace Common.Core.DataModels
{
    public class PresetUpdateDTO
    {
        private readonly IDispatcher _dispatcher;

        public IImageDocument Document { get; }

        public PreviewSynchronization PreviewSynchronization { get; }

        public IFiltersGroupDTO Preset { get; }

        public event Action<PresetUpdateResult> PreviewUpdated;

        public PresetUpdateDTO(PreviewSynchronization previewSynchronization, IImageDocument document, IFiltersGroupDTO preset) : this()
        {
            PreviewSynchronization = previewSynchronization;
            Document = document;
            Preset = preset;
        }

        protected PresetUpdateDTO()
        {
            _dispatcher = IOContainer.Instance.Resolve<IDispatcher>();
        }

        public void ReportPreviewUpdated(PresetUpdateResult result)
        {
            // Handlers run inside the dispatcher's Invoke; with no subscribers nothing is raised.
            _dispatcher.Invoke(() => PreviewUpdated?.Invoke(result));
        }
    }
}
