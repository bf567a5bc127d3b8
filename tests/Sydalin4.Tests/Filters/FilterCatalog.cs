using System.Collections.Generic;
using System.Linq;
using Common.Core.DataModels;
using Common.Core.DTO;
using Common.Core.Interfaces.Filters;
using Common.Core.Models.Filters;
using Common.Core.Services;
using Common.Core.Storages;
using Common.Infrastructure.Enums;
using Common.Web.Interfaces;
using Sydalin.Core.Providers;
using Sydalin4.Tests.Core;
using Unity;

namespace Sydalin4.Tests.Filters
{
    /// <summary>
    /// The program reads its filters from a description file the tests do not have; this puts the
    /// one filter the tests use (Exposure, one slider from -5 to 5) into the loaded catalogue.
    /// </summary>
    public static class FilterCatalog
    {
        public const string ExposureParam = "Exposure";

        /// <summary>
        /// The program's editor document (SydalinImageDocument) gives its documents a filters
        /// service; the core fixture's preview document has none, so it gets the same one here.
        /// </summary>
        public static void AddFiltersService(CoreDocument core)
        {
            var document = core.Document;
            document.FiltersService = new FiltersService(document.HistoryService, core.LayersManager,
                core.Container.Resolve<IAnalyticsHelper>(), new HistoryStepNamesProvider());
        }

        public static void EnsureExposure(CoreDocument core)
        {
            Ensure(core, FilterType.Exposure, "ExposureAdjustmentLayer", "Exposure", Slider("MIPLExposureEffect", ExposureParam, -5, 5, 0));
        }

        /// <summary>
        /// A filter that the panel counts among the legacy ones.
        /// </summary>
        public static void EnsureVignette(CoreDocument core)
        {
            Ensure(core, FilterType.Vignette, "VignetteAdjustmentLayer", "Vignette", Slider("MIPLVignetteEffect", "Amount", -100, 100, 0));
        }

        /// <summary>
        /// The white balance filter: temperature and tint, and its presets (the "As Shot" one
        /// brings the defaults back).
        /// </summary>
        public static void EnsureWhiteBalance(CoreDocument core)
        {
            Ensure(core, FilterType.ColorTemperature, "WhiteBalanceAdjustmentLayer", "White Balance",
                Slider("MIPLWhiteBalanceEffect", "Temperature", 2000, 50000, 6500), Slider("MIPLWhiteBalanceEffect", "Tint", -100, 100, 0));
            var presets = new Dictionary<string, Dictionary<string, double?>>
            {
                { "As Shot", new Dictionary<string, double?> { { "Temperature", null }, { "Tint", null } } },
                { "Daylight", new Dictionary<string, double?> { { "Temperature", 5500 }, { "Tint", 10 } } },
            };
            FilterExpandedCollection.AddFilterExpandedData(FilterType.ColorTemperature,
                new Dictionary<string, object> { { "Presets", presets } }, EffectInfoTypeEnum.Normal);
        }

        private static EffectDTO Slider(string effectName, string paramName, double min, double max, double value)
        {
            return new EffectDTO
            {
                EffectName = effectName,
                ParamName = paramName,
                Name = paramName,
                MinValue = min,
                MaxValue = max,
                Value = value,
                Default = value,
                EffectType = EffectType.Slider,
                ConverterToMipl = x => (float)x.Value,
                ConverterToModel = (miplValue, x) => miplValue,
            };
        }

        private static void Ensure(CoreDocument core, FilterType filterType, string identifier, string name, params IEffectDTO[] effects)
        {
            var filtersInfo = core.Container.Resolve<IFiltersInfo>();
            if (filtersInfo.GetAdjustmentLayerInfo(filterType) != null)
            {
                return;
            }

            var info = new AdjustmentLayerInfo(null, null, identifier, name, null, name, null, filterType, null, null,
                effects.ToList(), new List<IEffectDTO>(), new List<IEffectDTO>(), new List<EffectsGroup>(), null, 0);
            ((List<AdjustmentLayerInfo>)filtersInfo.AllLayerInfos).Add(info);
        }

        /// <summary>
        /// A filter of the panel as the tab's factory makes it: the catalogue's, not on the layer.
        /// </summary>
        public static FilterDTO CreateFresh(CoreDocument core, FilterType filterType)
        {
            var layer = core.Document.CurrentLayer;
            var info = core.Container.Resolve<IFiltersInfo>().GetAdjustmentLayerInfo(filterType);
            var fresh = new FilterDTO(info.FilterType, info.Name, info.NameOriginal, info.Order, info.EffectsGroups, 0, 0, false, layer.ID);
            fresh.Effects.AddRange(info.GetEffects(layer.LayerType).Select(x => new NormalizedEffectDTO((EffectDTO)x.Clone())));
            return fresh;
        }
    }
}
