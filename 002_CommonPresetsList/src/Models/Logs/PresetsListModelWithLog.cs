/*
 * Variant of the presets list model that builds logging preset items. It overrides the item
 * factory to return PresetItemModelWithLog, so every item it creates reports preview timing.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics.Loggers;
using Common.Plugin;
using Common.PresetsList.Models.Interfaces;
using Common.PresetsList.ViewModels;

namespace Common.PresetsList.Models.Logs
{
    public class PresetsListModelWithLog : PresetsListModel
    {
        /// <summary>
        /// Kept here because CreatePresetItemModel hands this service to each new logging item.
        /// </summary>
        private readonly IPresetsService _presetsService;

        public PresetsListModelWithLog(ICacheManager cacheManager,
            IPresetsService presetsService,
            IPresetsManager presetsManager,
            ILayersManager layersManager)
            : base(cacheManager, presetsService, presetsManager, layersManager)
        {
            _presetsService = presetsService.OrThrowIfNull(nameof(presetsService));
        }

        /// <summary>
        /// Wherever the base model creates items through this method, those items log their preview
        /// timing.
        /// </summary>
        protected override IPresetItemModel CreatePresetItemModel(IFiltersGroupDTO dto)
        {
            return new PresetItemModelWithLog(_presetsService, dto);
        }
    }
}
