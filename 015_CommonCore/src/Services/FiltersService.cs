/*
 * Drives filter edits on an image document's layers. Each public operation forwards to the layers
 * manager, and committing operations then add a named history step and/or send an analytics event.
 * Preview methods forward only, so a UI can show intermediate values during a drag and commit once
 * at the end. Step text comes from translated templates or from IHistoryStepNamesProvider. Private
 * helpers locate effects by parameter name through nested sub-filters for the temperature/tint
 * picker. They also format per-effect history values.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Common.Core.Interfaces.History;
using Common.Core.Managers;
using Common.Core.Models.Filters;
using Common.Core.Models.History;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Special;
using Common.Licensing.Models;
using Common.Localizer.Helpers;
using Common.Web.Interfaces;
using MiplWrapper;
using Application = System.Windows.Forms.Application;
using IEffectDTO = Common.Core.Interfaces.Filters.IEffectDTO;
using IFilterDTO = Common.Core.Interfaces.Filters.IFilterDTO;
using IFilterMIPL = Common.Core.Interfaces.Filters.IFilterMIPL;

namespace Common.Core.Services
{
    public class FiltersService
    {
        private readonly Interfaces.ILayersManager _layersManager;

        private readonly HistoryService _historyService;
        private readonly IAnalyticsHelper _analyticsHelper;
        /// <summary>
        /// Supplies the history text for single and all-filter deletion.
        /// </summary>
        private readonly IHistoryStepNamesProvider _stepNamesProvider;

        

        /// <summary>
        /// Cap on visible filters per layer, checked by CanAddFilter; hidden filters do not count
        /// toward it.
        /// </summary>
        private static int MaxFiltersCount
        {
            get { return 50; }
        }

        public FiltersService(HistoryService historyService, Interfaces.ILayersManager layersManager, 
            IAnalyticsHelper analyticsHelper, IHistoryStepNamesProvider stepNamesProvider)
        {
            _historyService = historyService.OrThrowIfNull(nameof(historyService));
            _layersManager = layersManager.OrThrowIfNull(nameof(layersManager));
            _analyticsHelper = analyticsHelper;
            _stepNamesProvider = stepNamesProvider;
        }

        /// <summary>
        /// Constant 1. SetFiltersAmount writes amounts into history as percentages, where 1 would
        /// read as 100.
        /// </summary>
        public int DefaultAmount
        {
            get { return 1; }
        }

        public void DeleteFilter(Interfaces.IImageDocument document, IFilterDTO filter,
            CancellationToken cancellationToken)
        {
            // The cast requires the filter to implement IFilterMIPL; otherwise an
            // InvalidCastException is thrown before anything is removed.
            var filterID = ((IFilterMIPL) filter).ID;
            var filterName = filter.Name;

            // History and analytics run only after removal returns, so a throwing removal records
            // neither.
            _layersManager.RemoveFilter(document, filterID, cancellationToken);

            var strStep = _stepNamesProvider.GetDeleteFilterText(filterName);

            _historyService.AddStep(strStep, cancellationToken);
            // Analytics gets NameOriginal, while the history text uses Name.
            _analyticsHelper.SendAnalyticsAsync(AnalyticsEventsEnum.LayoutFilterDeleted, LicenseChecker.Instance.IsTrial,
                filter.NameOriginal, document.Guid);
        }

        public void DeleteAllFilters(Interfaces.IImageDocument document, Interfaces.ILayer layer, CancellationToken cancellationToken)
        {
            // Switches to the Preview module and pumps pending Windows Forms messages so the
            // switch is processed before the filters are removed.
            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Preview);
            Application.DoEvents();

            _layersManager.RemoveAllFilter(document, layer.ID, cancellationToken);

            string strStep = _stepNamesProvider.DeleteAllFiltersText(layer.Name);

            _historyService.AddStep(strStep, cancellationToken);
        }

        public IFilterDTO AddFilter(Interfaces.IImageDocument document, FilterType filterType, string filterName, bool saveToHistory = true)
        {
            // The new filter is returned whether or not a step is saved. The step uses the
            // document's own cancellation token.
            var filter = _layersManager.AddFilter(document, filterType);
            if (saveToHistory)
            {
                var strStep = string.Format(TranslatorExtension.Translate("{0}: Added Filter"), filterName);
                _historyService.AddStep(strStep, document.CancellationToken);
            }

            return filter;
        }

        public void ResetFilter(Interfaces.IImageDocument document, IFilterDTO filter, bool saveHistory = true)
        {
            _layersManager.ResetFilter(document, filter.ParentLayerID, filter.ID, document.CancellationToken);
            
            if (saveHistory)
            {
                var strStep = string.Format(TranslatorExtension.Translate("{0}: Reset"), filter.Name);
                _historyService.AddStep(strStep, document.CancellationToken);
            }

            // Sends LayoutFilterDeleted, the same event DeleteFilter sends, and does so even when
            // saveHistory is false.
            _analyticsHelper.SendAnalyticsAsync(AnalyticsEventsEnum.LayoutFilterDeleted,
                LicenseChecker.Instance.IsTrial,
                filter.NameOriginal, document.Guid);
        }

        public void AdvancedSettingsOpen(string filterName, string photoId)
        {
            _analyticsHelper.SendAnalyticsAsync(AnalyticsEventsEnum.FilterAdvancedSettings,
                LicenseChecker.Instance.IsTrial,
                filterName, photoId);
        }

        public void FilterQuickCompare(string filterName, string photoId)
        {
            _analyticsHelper.SendAnalyticsAsync(AnalyticsEventsEnum.FilterQuickCompare,
                LicenseChecker.Instance.IsTrial, filterName, photoId);
        }

        public void SetBlendMode(Interfaces.IImageDocument document, uint layerID, IFilterDTO filter, MiplBlendMode blendMode)
        {
            _layersManager.SetFilterBlendMode(document, layerID, filter.ID, blendMode);
            var strStep = string.Format(TranslatorExtension.Translate("{0}: Blend"), filter.Name);
            // The translated blend-mode name goes into the step's extra info, while analytics
            // receives the untranslated enum name.
            _historyService.AddStep(strStep, document.CancellationToken, TranslatorExtension.Translate(blendMode.ToString()));
            
            _analyticsHelper.SendAnalyticsAsync(AnalyticsEventsEnum.FilterBlendSelected,
                LicenseChecker.Instance.IsTrial, blendMode.ToString());
        }

        public void ResetAllFilters(Interfaces.IImageDocument document, string layerName)
        {
            // Resets filters on document.CurrentLayer. layerName only supplies the step text.
            _layersManager.ResetAllFilters(document, document.CurrentLayer.ID, document.CancellationToken);

            var strStep = string.Format(TranslatorExtension.Translate("{0}: Filters resetted"), layerName);
            _historyService.AddStep(strStep, document.CancellationToken);

            _analyticsHelper.SendAnalyticsAsync(AnalyticsEventsEnum.ResetFiltersAll,
                LicenseChecker.Instance.IsTrial);
        }

        

        public void SelectedFilter(Interfaces.IImageDocument document, IFilterDTO filter)
        {
            var filterId = ((IFilterMIPL) filter).ID;

            _layersManager.SelectFilter(document, filterId);
        }

        public void SetFilterOpacity(Interfaces.IImageDocument document, uint layerID, uint filterID, double opacity)
        {
            _layersManager.SetFilterOpacity(document, layerID, filterID, opacity);
        }

        public void SetFiltersAmount(Interfaces.IImageDocument document, uint layerID, double newAmount)
        {
            _layersManager.SetFiltersAmount(document, layerID, newAmount);

            // Built by concatenation with the amount truncated to a whole percentage. For example,
            // layer "Base" with 0.755 gives 75.5, cast to 75, producing "Base: Filters Amount +
            // 75".
            var strStep = document.CurrentLayer.Name + TranslatorExtension.Translate(": Filters Amount + ") +
                          ((int)(newAmount * 100)).ToString();
            _historyService.AddStep(strStep, document.CancellationToken);
        }

        public void SetFilterEnabled(Interfaces.IImageDocument document, uint layerID, uint filterID, string filterName, bool isEnable)
        {
            _layersManager.SetFilterEnabled(document, layerID, filterID, isEnable);

            // The enabled or disabled template is chosen and translated first, then filled with
            // the filter name.
            var strStep = string.Format(isEnable ? TranslatorExtension.Translate("{0}: Enabled") : TranslatorExtension.Translate("{0}: Disabled"),
                            filterName);
            _historyService.AddStep(strStep, document.CancellationToken);
        }

        public void SetFilterWrapped(Interfaces.IImageDocument document, uint layerID, uint filterID, bool isFilterWrapped)
        {
            _layersManager.SetFilterWrapped(document, layerID, filterID, isFilterWrapped);
        }

        public void PreviewUpdateOpacity(Interfaces.IImageDocument document, uint layerID, uint filterID, double newOpacity)
        {
            _layersManager.PreviewSetOpacityFilter(document, layerID, filterID, newOpacity);
        }

        public void PreviewUpdateFiltersAmount(Interfaces.IImageDocument document, uint layerID, double newAmount)
        {
            _layersManager.PreviewSetFiltersAmount(document, layerID, newAmount);
        }

        public void ReorderFilter(Interfaces.IImageDocument document, IFilterDTO filter, IFilterDTO moveOverFilter)
        {
            var filtersList = document.CurrentLayer.FiltersGroup.Filters;
            uint draggedFilterId = ((IFilterMIPL) filter).ID;
            var moveOverFilterTmp = moveOverFilter;
            // A drop onto an unchangeable filter is redirected to the first changeable filter
            // after it. For list A, B (unchangeable), C, dropping over B targets C. If no such
            // filter follows, the target becomes null and nothing moves.
            if (moveOverFilterTmp.IsFilterUnchangeable)
                moveOverFilterTmp = filtersList.SkipWhile(x => x.ID != moveOverFilter.ID).Skip(1)
                    .SkipWhile(x => x.IsFilterUnchangeable).FirstOrDefault();

            // Dropping a filter onto itself is ignored, so no move or step happens.
            if (moveOverFilterTmp != null && moveOverFilterTmp.ID != draggedFilterId)
            {
                _layersManager.MoveFilter(document, draggedFilterId, moveOverFilterTmp.ID);
                // The dragged filter is looked up again after the move so IndexOf reflects its new
                // place. The position is shown 1-based: index 0 becomes "Position 1".
                var draggedFilter = filtersList.FirstOrDefault(x => x.ID == draggedFilterId);

                var strStep = string.Format(TranslatorExtension.Translate("{0}: Moved to Position    {1}"), draggedFilter?.Name,
                    filtersList.IndexOf(draggedFilter) + 1);
                _historyService.AddStep(strStep, document.CancellationToken);
            }
        }

        public bool CanAddFilter(Interfaces.IImageDocument document)
        {
            // Counts only non-hidden filters on the current layer. With 50 visible filters the
            // result is false.
            return _layersManager != null &&
                   document.CurrentLayer.FiltersGroup.Filters.Count(f => !f.IsHidden) < MaxFiltersCount;
        }

        public void SetOptionalDataEffect(Interfaces.IImageDocument document, string filterName, FilterType filterType, IEffectDTO effect, bool saveToHistory = true)
        {
            // The optional data is always applied; saveToHistory only controls the step.
            _layersManager.SetParameterOptionalData(document, effect, effect.OptionalData, document.CancellationToken);

            if (!saveToHistory)
                return;

            // Channel Mixer and HSL steps use the bare filter name, with the effect's
            // OptionalDataInfo as extra info.
            if (filterType == FilterType.ChannelMixer ||
                filterType == FilterType.HSL)
            {
                _historyService.AddStep(filterName, document.CancellationToken, effect.OptionalDataInfo);
                return;
            }

            // Other types produce "Filter: Effect: suffix". Types outside the switch get an empty
            // suffix, so the text ends in ": ".
            var addedStepName = GetHistoryInfoOptionalData(filterType);
            var selectDataStepName = filterName + ": " + effect.Name + ": " + addedStepName;

            _historyService.AddStep(selectDataStepName, document.CancellationToken);
        }

        public void PreviewSetOptionalData(Interfaces.IImageDocument document, IEffectDTO effect,
            object newOptionalData)
        {
            _layersManager.PreviewSetOptionalData(document, effect, newOptionalData);
        }

        public void SetParameterOptinalDataInfo(Interfaces.IImageDocument document, IEffectDTO effect)
        {
            _layersManager.SetParameterOptionalDataInfo(document, effect, effect.OptionalDataInfo);
        }

        public void SetTemperatureTintFromPixel(Interfaces.IImageDocument document, IFilterDTO filter,
            PixelRGBFloat pixel)
        {
            // Both public overloads sample a temperature/tint, from a pixel colour or a position,
            // and share the private method below.
            var temperatureTint = _layersManager.GetTemperatureTint(document, pixel);
            SetTemperatureTintFromPixel(document, filter, temperatureTint);
        }

        public void SetTemperatureTintFromPixel(Interfaces.IImageDocument document, IFilterDTO filter, Point pixelPosition)
        {
            var temperatureTint = _layersManager.GetTemperatureTint(document, pixelPosition);
            SetTemperatureTintFromPixel(document, filter, temperatureTint);
        }

        private void SetTemperatureTintFromPixel(Interfaces.IImageDocument document, IFilterDTO filter, TemperatureTintData temperatureTint)
        {
            // A null sample leaves the filter unchanged.
            if (temperatureTint == null)
                return;

            // Temperature is converted from picker scale to model scale and Tint is used as is.
            // Each goes through SetEffectParameter, so a filter with both gets two history steps
            // and two analytics events.
            var effect = GetEffect(filter, "Temperature");
            if (effect != null)
                SetEffectParameter(document, filter.Name, filter.NameOriginal, effect, FiltersHelper.ConvertTemperatureForPickerToModel(temperatureTint.Temperature));

            var tintEffect = GetEffect(filter, "Tint");
            if (tintEffect != null)
                SetEffectParameter(document, filter.Name, filter.NameOriginal, tintEffect, temperatureTint.Tint);
        }

        public void SetEffectParameter(Interfaces.IImageDocument document, string filterName, string filterNameOriginal, IEffectDTO effect,
            double newValue, bool saveToHistory = true)
        {
            // The manager must also implement ICommonLayersManager or the cast throws. A step is
            // added only when the manager reports a change and saveToHistory is true. Analytics is
            // sent either way.
            if (((Interfaces.ICommonLayersManager) _layersManager).SetEffectParameter(document, effect, newValue) && saveToHistory) 
                SetEffectUpdatedHistoryStep(document, filterName, effect, newValue);

            _analyticsHelper.SendAnalyticsAsync(AnalyticsEventsEnum.FilterAdjusted,
                LicenseChecker.Instance.IsTrial,
                additionalData: filterNameOriginal, photoId: document.Guid);
        }

        private void SetEffectUpdatedHistoryStep(Interfaces.IImageDocument document, string filterName, IEffectDTO effect, double value)
        {
            var effectName = filterName + ": " + effect.Name;
            
            // An effect-specific formatter wins when present. Otherwise the invariant culture is
            // used, so 0.5 is written "0.5" in every locale.
            var valueString = effect.GetHistoryValue != null
                ? effect.GetHistoryValue?.Invoke(value)
                : value.ToString(System.Globalization.CultureInfo.InvariantCulture);

            _historyService.AddStep(effectName, document.CancellationToken, valueString);
        }

        public void UpdateEffects(Interfaces.IImageDocument document, string filterName, string stepDescription,
            IList<(IEffectDTO effect, double newValue)> effectValuePairs)
        {
            // All pairs are applied together and recorded as a single step, with the caller's
            // description as extra info.
            _layersManager.SetEffectsParameters(document, effectValuePairs);

            _historyService.AddStep(filterName, document.CancellationToken, stepDescription);
        }

        public void PreviewSetEffectParameter(Interfaces.IImageDocument document, IEffectDTO effect, double nextValue,
            OverlayPixelsTypeEnum pixelsType = OverlayPixelsTypeEnum.All)
        {
            _layersManager.PreviewSetEffectParameter(document, effect, nextValue, pixelsType);
        }

        public void PreviewUpdateEffects(Interfaces.IImageDocument document,
            IList<(IEffectDTO effect, double newValue)> effectValuePairs)
        {
            _layersManager.PreviewSetEffectsParameters(document, effectValuePairs);
        }

        /// <summary>
        /// Maps a filter type to the suffix used in optional-data history text; unlisted types give
        /// an empty string.
        /// </summary>
        private string GetHistoryInfoOptionalData(FilterType filterType)
        {
            switch (filterType)
            {
                case FilterType.LUTMappingEffect:
                    return TranslatorExtension.Translate("Set lut file");
                case FilterType.Curves:
                    return TranslatorExtension.Translate("Curve Modified");
                case FilterType.TextureOverlay:
                    return TranslatorExtension.Translate("Set texture");
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Depth-first search: the filter's own effects come first, then each sub-filter
        /// recursively in list order. The first match wins, and null means no match anywhere.
        /// </summary>
        private IEffectDTO GetEffect(IFilterDTO filter, string effectName)
        {
            var effect = filter.Effects.FirstOrDefault(eff => eff.ParamName == effectName);
            if (effect != null)
                return effect;

            if (filter.SubFilters == null)
                return null;

            foreach (var subFilter in filter.SubFilters)
            {
                effect = GetEffect(subFilter, effectName);
                if (effect != null)
                    return effect;
            }

            return null;
        }
    }
}
