using Sydalin.DAM.Core.Enums;

namespace Sydalin.DAM.Core.Settings
{
    /// <summary>
    /// The catalog side's settings that outlive a session: the catalog in use, the first-run flag
    /// and the view choices.
    /// </summary>
    public interface IDAMSettings
    {
        /// <summary>
        /// The file path of the catalog opened last; null until a catalog has been opened.
        /// </summary>
        string LastCatalogPath { get; set; }

        /// <summary>
        /// True until the first run's onboarding or gallery start has finished.
        /// </summary>
        bool IsFirstLaunch { get; set; }

        bool IsHistogramVisible { get; }

        /// <summary>
        /// The height of the gallery's thumbnails.
        /// </summary>
        PreferredItemHeightEnum SelectedGalleryItemHeight { get; set; }

        /// <summary>
        /// Reads the saved settings; values not saved yet keep their defaults.
        /// </summary>
        void Load();
    }
}
