using System.Collections.Generic;
using System.Linq;
using Common.Core.DataModels;
using Common.Core.DTO;
using Common.Core.Interfaces.Filters;
using Common.Core.Services;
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
            var filtersInfo = core.Container.Resolve<IFiltersInfo>();
            if (filtersInfo.GetAdjustmentLayerInfo(FilterType.Exposure) != null)
            {
                return;
            }

            var effect = new EffectDTO
            {
                EffectName = "MIPLExposureEffect",
                ParamName = ExposureParam,
                Name = ExposureParam,
                MinValue = -5,
                MaxValue = 5,
                EffectType = EffectType.Slider,
                ConverterToMipl = x => (float)x.Value,
                ConverterToModel = (value, x) => value,
            };
            var info = new AdjustmentLayerInfo(null, null, "ExposureAdjustmentLayer", "Exposure", null, "Exposure", null,
                FilterType.Exposure, null, null, new List<IEffectDTO> { effect }, new List<IEffectDTO>(), new List<IEffectDTO>(),
                new List<EffectsGroup>(), null, 0);
            ((List<AdjustmentLayerInfo>)filtersInfo.AllLayerInfos).Add(info);
        }
    }
}
