/*
 * Contract for one preset entry. It exposes the preset's filter-group data, ID, user-preset flag
 * and a settable list position. It accepts documents, preview synchronization and filter-group
 * updates, and it raises ImageSourceChanged with a new bitmap.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Models.Presets;

using System.Windows.Media.Imaging;

namespace Common.PresetsList.Models.Interfaces
{
    /// <summary>
    /// модель для пресета
    /// </summary>
    public interface IPresetItemModel
    {
        IFiltersGroupDTO DTO { get; }
        uint ID { get; }
        bool IsUserPreset { get; }
        int Position { get; set; }
        event System.Action<BitmapSource> ImageSourceChanged;

        IImageDocument GetDocument();
        bool GetIsCurrentPreset();
        string GetPresetDialogFilter();
        void SetAmount(int value);
        void ShowInfolder();
        void UpdateDocument(PreviewSynchronization previewSynchronization, IImageDocument document);
        void UpdateFiltersGroup(IFiltersGroupDTO filtersGroupDTO);
        void UpdatePreviewPreset(PreviewSynchronization previewSynchronization);
        void ForceUpdatedPreview(BitmapSource Image);

    }
}
