using System.Collections.Generic;
using System.Linq;
using Common.Core.DTO;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Operations.Layers;
using Common.Core.Storages;
using Common.Infrastructure.Enums;

namespace Common.Core.Models.Export
{
    /// <summary>
    /// Builds a filter that is applied only to the exported copy, such as sharpening on export,
    /// and adds it to that copy's processing.
    /// </summary>
    public class ExportExtraFilterModel
    {
        private readonly INumberGeneratorService _numberGenerator;
        private readonly IFiltersInfo _filtersInfo;

        public ExportExtraFilterModel(INumberGeneratorService numberGenerator, IFiltersInfo filtersInfo)
        {
            _numberGenerator = numberGenerator;
            _filtersInfo = filtersInfo;
        }

        /// <summary>
        /// No values, or a filter the catalogue does not know, give null: nothing is added. A
        /// parameter missing from the values keeps its default.
        /// </summary>
        public IFilterDTO CreateFilter(string filterIdentifier, List<KeyValuePair<string, double>> effectsValues)
        {
            if (effectsValues == null || effectsValues.Count == 0)
            {
                return null;
            }

            var filterInfo = _filtersInfo.GetAdjustmentLayerInfo(filterIdentifier);
            if (filterInfo == null)
            {
                return null;
            }

            var filter = new FilterDTO(filterInfo.Identifier.ToFilterType(), filterInfo.Name, filterInfo.NameOriginal, 0, filterInfo.EffectsGroups);
            foreach (var effect in filterInfo.GetEffects(LayerTypeEnum.Adjustment) ?? new List<IEffectDTO>())
            {
                var newEffect = (EffectDTO)effect.Clone();
                var values = effectsValues.Where(x => x.Key == newEffect.ParamName).ToList();
                if (values.Any())
                {
                    newEffect.Value = values.First().Value;
                }

                filter.Effects.Add(newEffect);
            }

            return filter;
        }

        /// <summary>
        /// Adds the filter under the given parent with fresh IDs; a null filter adds nothing.
        /// </summary>
        public void AddFilterToProcessing(IProcessing processing, ILayer layer, IFilterDTO filter, uint parentID)
        {
            if (processing == null || filter == null)
            {
                return;
            }

            var filterID = _numberGenerator.GetNextID();
            processing.EnqueueOperation(new AddFilterLayerOperation(parentID, filterID));
            foreach (var effects in filter.Effects.Cast<EffectDTO>().GroupBy(x => x.EffectName))
            {
                processing.EnqueueOperation(new AddEffectOperation(layer?.ImageSource, filterID, _numberGenerator.GetNextID(), effects.Key, effects.ToList()));
            }
        }
    }
}
