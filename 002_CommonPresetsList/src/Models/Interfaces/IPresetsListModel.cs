using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;

using Common.Core.DataModels;
using Common.Core.DataModels.Parameters;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.PresetsList.ViewModels;

namespace Common.PresetsList.Models.Interfaces
{
    /// <summary>
    /// Представляет методы для работы с пресетами 
    /// </summary>
    public interface IPresetsListModel
    {
        /// <summary>
        /// Document currently open in the editor.
        /// </summary>
        IImageDocument ImageDocument { get; }
        /// <summary>
        /// Preview of the open image without a preset.
        /// </summary>
        BitmapSource PreviewImage { get; }

        // Events

        /// <summary>
        /// Событие происходит когда у слоя изменилась видимость
        /// </summary>
        event Action<ILayer> CurrentLayerCanged;

        /// <summary>
        /// Событие происходит когда документ загружен
        /// </summary>
        event Action<IImageDocument> DocumentLoaded;

        /// <summary>
        /// Событие происходит когда документ выгружен
        /// </summary>
        event Action<IImageDocument> DocumentUnloaded;

        /// <summary>
        /// Событие происходит когда количество использованных фильтров изменилась на текущем документе
        /// </summary>
        event Action<FiltersAmountChangedParameters> FiltersAmountChanged;

        /// <summary>
        /// Событие происходит когда количество использованных фильтров в текущем слое изменилась
        /// </summary>
        event Action<ILayer> FiltersInLayerCanged;

        /// <summary>
        /// Событие происходит произошло изменение группы пресетов
        /// </summary>
        event Action<PresetsGroupChangedParameters> GroupPresetChanged;

        /// <summary>
        /// Событие происходит при изменении шага истории
        /// Если false то истории нет, ни Undo ни Redo
        /// </summary>
        event Action<bool> HistoryStepChanged;

        /// <summary>
        /// Событие происходит при добавлении собственного пресета
        /// </summary>
        event Action PresetAdded;

        /// <summary>
        /// Событие запрашивает обновление картинки предпросмотра
        /// </summary>
        event Action RequestPreviewUpdate;

        /// <summary>
        /// Событие запрашивает немедленное обновление картинки предпросмотра, без задержки
        /// </summary>
        event Action RequestPreviewForceUpdate;

        /// <summary>
        /// Событие запрашивает немедленное обновление картинки предпросмотра, без показа UI
        /// </summary>
        event Action RequestPreviewForceUpdateWithoutUI;
 
        /// <summary>
        /// Событие запрашивает немедленное обновление картинки предпросмотра, без запроса 
        /// до сервиса пресетов
        /// </summary>
        event Action<BitmapSource> PreviewUpdateWithoutRequestPreset;

        /// <summary>
        /// Adds a preset group loaded from the given file.
        /// </summary>
        void AddNewGroup(string filePath);

        /// <summary>
        /// Returns whether the custom preset was copied to the new location.
        /// </summary>
        bool CopyCustomPreset(IFiltersGroupDTO preset, 
            string newPlacePath);

        /// <summary>
        /// Builds the preset models of a group, reusing existing ones where the group already
        /// exists.
        /// </summary>
        IEnumerable<IPresetItemModel> CreateOrUpdateGroupPreset(int idGroup);

        /// <summary>
        /// Creates a user preset with the given name; the existing models are passed in so the new
        /// preset can be placed among them.
        /// </summary>
        IPresetItemModel CreatePreset(string presetName, 
            bool isSaveDcp, 
            IEnumerable<IPresetItemModel> presetModels);
      
        void DeleteCustomPreset(IFiltersGroupDTO preset);

        void DeleteCustomPresetsGroup(GroupPreset group);

        string GetGroupDisplayName(string name);
        IEnumerable<GroupPreset> GetGroups();
        /// <summary>
        /// Number of presets applied to the current layer.
        /// </summary>
        int GetPresetAmountForLayer();

        /// <summary>
        /// Returns the item from the given list that matches the preset on the current layer.
        /// </summary>
        PresetItemViewModel GetPresetForCurrentLayer(
            IEnumerable<PresetItemViewModel> presetItems);

        /// <summary>
        /// Exposes the presets service so callers can make requests directly.
        /// </summary>
        IPresetsService GetPresetService();

        /// <summary>
        /// Получить индекс видимой группы пресетов,
        /// если документ не загружен возвращает 0
        /// </summary>
        int GetSelectedPresetGroup();

        /// <summary>
        /// Получить индекс видимой группы пресетов и обновить превью,
        /// если документ не загружен возвращает 0
        /// </summary>
        int GetSelectedPresetGroupFromDocument();

        /// <summary>
        /// Applies the selected preset on top of the current adjustments.
        /// </summary>
        void OverlayPreset();

        /// <summary>
        /// Applies the chosen preset to the document asynchronously.
        /// </summary>
        Task PresetSelectedAsync(IFiltersGroupDTO selectedItem);

        void PreviewUpdateAmount(IPresetItemModel itemModel);

        /// <summary>
        /// Returns false when the rename was not done.
        /// </summary>
        bool RenamePreset(IPresetItemModel itemModel, string newName);

        void RestartAppWithAdminRights();
        /// <summary>
        /// Returns true and the preset only when the application is running as a plugin.
        /// </summary>
        bool TryGetPresetIfPluginMode(out IFiltersGroupDTO preset);

        void UpdateFavorite(IFiltersGroupDTO dto, bool isFavorite);

        void UpdatePresetAmount(IPresetItemModel itemModel);
        
        /// <summary>
        /// Updates the preset with the given name and returns its model.
        /// </summary>
        IPresetItemModel UpdatePreset(string name);

        /// <summary>
        /// Requests new previews for the given presets using the current preview delay.
        /// </summary>
        void UpdatePreviewPresets(IEnumerable<IPresetItemModel> presetModels);

        /// <summary>
        /// Same request, without waiting for the delay.
        /// </summary>
        void ForceUpdatePreviewPresets(IEnumerable<IPresetItemModel> presetModels);
        
        /// <summary>
        /// Hands the given image to the given presets directly, with no request to the presets
        /// service.
        /// </summary>
        void UpdatePreviewWithoutRequestPreset(BitmapSource image, IEnumerable<IPresetItemModel> presetModels);
    } // interface IPresetsListModel
} // namespace Common.PresetsList.Models.Interfaces
