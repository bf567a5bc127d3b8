/*
 * Declares document-level preset work: adding a named preset, building and cleaning preview
 * documents, rendering preset previews, and checking for a DCP effect. AddNewPreset takes the
 * layers manager and presets storage as arguments. Its saveDcp flag defaults to true.
 */
using Common.Core.DataModels;
using Common.Core.Interfaces.Filters;
using Common.Core.Models.Document;
using MiplWrapper;
using System.Threading;
using System.Windows.Media.Imaging;

namespace Common.Core.Interfaces
{
    public interface IPresetsManager
    {
        IFiltersGroupDTO AddNewPreset(IImageDocument document, ILayersManager layersManager, IPresetsStorage presetsStorage, string newPresetName, bool saveDcp = true);

        void CloneDocuments(IImageDocument original, CancellationToken token);

        bool GetNeedCloneDocument(IImageDocument document);

        void GetPreviewImage(PresetUpdateDTO updateDTO);

        bool IsDcpPresentInCurrentFilters(IImageDocument document, ILayersManager layersManager);

        void StopUpdatePresetPreview();

        BitmapSource GetPreviewWithoutPreset(IMiplImage image);

        PreviewImageDocument CreatePreviewDocument(ICacheManager cacheManager, IMiplImage preview, CancellationToken cancellationToken);

        void CleanPreviewDocument(IImageDocument document);
    }
}
