using System.Threading;
using Common.Infrastructure.Logics;
using Sydalin.DAM.Core.Enums;
using Sydalin.DAM.Core.Settings;

namespace Sydalin.DAM.Core.Managers
{
    /// <summary>
    /// The height of the gallery's thumbnails, kept in the settings, where the gallery and the
    /// zoom menu read it; the gallery is told of each change.
    /// </summary>
    public class PreferredItemHeightManager
    {
        private readonly IDAMSettings _settings;

        public PreferredItemHeightManager(IDAMSettings settings)
        {
            _settings = settings;
        }

        /// <summary>
        /// Nothing changes once the token is cancelled (the document in the editor was closed).
        /// </summary>
        public void Zoom(PreferredItemHeightEnum preferredHeight, CancellationToken cancellationToken)
        {
            if (!cancellationToken.IsCancellationRequested)
            {
                _settings.SelectedGalleryItemHeight = preferredHeight;
                EventContainer.EventInstance.EventAggregator.GetEvent<DAMEvents.GalleryItemHeightChanged>().Publish(preferredHeight);
            }
        }
    }
}
