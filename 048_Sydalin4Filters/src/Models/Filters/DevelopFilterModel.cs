/*
 * Extends the base filter model with white-balance presets, a color picker and, on raw layers, a
 * camera profile loader. The constructor reads the "Presets" filter data and subscribes to the
 * Temperature and Tint effects. Whenever either effect changes, it works out which preset matches
 * their current values and raises CurrentPresetNameChanged only if that name differs. ApplyPreset
 * gathers the effects whose values differ from a preset's targets and passes them to the
 * document's filters service in one UpdateEffects call. The profile loader is built lazily from
 * the "Texture" optional data and is re-pointed at the current camera when the document changes or
 * the advanced items are built.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Extensions;
using Common.Localizer.Helpers;
using Common.Infrastructure.Common.Extensions;
using Common.MVVM;
using Sydalin.Filters.Interfaces;
using Sydalin.Filters.Models;
using Sydalin.Filters.Models.Effects;
using Sydalin.Filters.ViewModels;
using Sydalin.Filters.ViewModels.BaseEffects;
using MiplWrapper;
using System;
using System.Collections.Generic;
using System.Linq;
using Sydalin4.Filters.ViewModels;

namespace Sydalin4.Filters.Models.Filters
{
    public class DevelopFilterModel : FilterModel
    {
        private readonly IDispatcher _dispatcher;
        /// <summary>
        /// The effects a preset can set, filled by UpdatePresets; GetDefaultValuesPreset and
        /// IsDefaultValuesPreset read it, so UpdatePresets must have run first, which the
        /// constructor ensures.
        /// </summary>
        private List<EffectModel> _presetEffects;
        /// <summary>
        /// Stays null until a raw layer is current and "Texture" optional data exists; after that
        /// the same instance is reused and refreshed through Reinit.
        /// </summary>
        private ProfileLoaderViewModel _dcpViewModel;
        public EffectModel Temperature => GetEffect("Temperature");
        public EffectModel Tint => GetEffect("Tint");
        /// <summary>
        /// Maps a preset id to parameter names and their target values; null target values are
        /// skipped both when applying and when matching.
        /// </summary>
        public Dictionary<string, Dictionary<string, double?>> Presets { get; protected set; }

        public event Action CurrentPresetNameChanged;

        public string CurrentPresetName { get; private set; }

        public override bool IsMenuVisible => false;

        /// <summary>
        /// The id "As Shot" is special-cased: its values come from each preset effect's default
        /// rather than from the stored dictionary, though ApplyPreset still requires the id to be a
        /// key in Presets.
        /// </summary>
        private string DefaultValuesPresetName => "As Shot";
        private string PresetEffectsGroupName => TranslatorExtension.Translate("White Balance");

        /// <summary>
        /// A null document or layer gives false, so masking is offered only for a current layer of
        /// type Image.
        /// </summary>
        public override bool IsMaskingEnabled => _document?.CurrentLayer?.LayerType == LayerTypeEnum.Image;

        public DevelopFilterModel(FiltersGroupModel filtersGroup, IFilterDTO filter, IImageDocument document,
            IRenderManager renderManager, IEffectsFactory effectsFactory, IDispatcher dispatcher)
            : base(filtersGroup, filter, document, renderManager, effectsFactory)
        {
            _dispatcher = dispatcher;
            // Runs here so Presets and _presetEffects are non-null before ApplyPreset or
            // preset-name matching can use them.
            UpdatePresets();
        }

        public override List<ObservableItem> GetFilterItems()
        {
            var items = base.GetFilterItems();
            items.Insert(0, new ColorPickerViewModel(this, _dispatcher));
            return items;
        }

        public override List<ObservableItem> GetFilterItemsAdvanced()
        {
            var items = base.GetFilterItemsAdvanced();
            // Refreshes or creates the loader before insertion; if the current layer is not raw it
            // is left as it was, and a loader made earlier is still inserted.
            ReinitDcpViewModel();
            if (_dcpViewModel != null)
            {
                items.Insert(0, _dcpViewModel);
                items.Insert(1, new FilterSeparatorViewModel());
            }

            return items;
        }

        public void ReinitDcpViewModel()
        {
            if (IsCurrentLayerRaw())
            {
                // Camera name and model are null-propagated from the EXIF data, so missing EXIF
                // passes nulls to the loader.
                var exifData = _document?.CurrentLayer?.ImageSource?.GetExifData();
                if (_dcpViewModel == null)
                {
                    // Without "Texture" optional data no loader is created, and the next call
                    // tries again.
                    var optionalDataModel = GetOptionalData<string>("Texture");
                    if (optionalDataModel != null)
                        _dcpViewModel = new ProfileLoaderViewModel(optionalDataModel, exifData?.CameraName,
                            exifData?.CameraModel);
                }
                else
                {
                    _dcpViewModel.Reinit(exifData?.CameraName, exifData?.CameraModel);
                }
            }
        }

        public override void SetDocument(IImageDocument document)
        {
            base.SetDocument(document);
            // Runs after base.SetDocument so the raw check and the EXIF lookup see the new
            // document's current layer.
            ReinitDcpViewModel();
        }

        public Dictionary<string, Dictionary<string, double?>> GetPresets()
        {
            // Missing data, or data of another type, gives an empty dictionary, so every state
            // then reads as "Custom".
            return GetExpandedFilterData("Presets") as Dictionary<string, Dictionary<string, double?>> ??
                   new Dictionary<string, Dictionary<string, double?>>();
        }

        /// <summary>
        /// presetId is the lookup key, while presetName is only handed to UpdateEffects together
        /// with the "White Balance" group name.
        /// </summary>
        internal void ApplyPreset(string presetId, string presetName)
        {
            // A cancelled update returns quietly here instead of propagating
            // OperationCanceledException to the caller.
            try
            {
                // An unknown or null id, or no document, makes the call a no-op.
                if (_document == null || presetId == null || !Presets.ContainsKey(presetId))
                    return;
                var preset = presetId == DefaultValuesPresetName ? GetDefaultValuesPreset() : Presets[presetId];
                var list = new List<(IEffectDTO, double)>();
                // Example: for a preset {Temperature: 5500, Tint: null} with Temperature currently
                // at 5500.000001, Tint is filtered out and Temperature is within 0.00001, so the
                // list stays empty and UpdateEffects is called with no effects.
                foreach (var effectDto in preset.Where(ec => ec.Value != null))
                {
                    // Names are matched case-insensitively against the full effect list; a name
                    // with no matching effect is skipped.
                    var effect = GetEffectDTO(effectDto.Key);
                    if (null != effect && effectDto.Value.HasValue &&
                        !effect.Value.IsCloseTo(effectDto.Value.Value, 0.00001))
                        list.Add((effect, effectDto.Value.Value));
                }

                _document.FiltersService.UpdateEffects(_document, PresetEffectsGroupName, presetName, list);
            }
            catch (OperationCanceledException)
            {
            }
        }


        protected List<EffectModel> GetPresetEffects()
        {
            return new List<EffectModel> { Temperature, Tint };
        }

        protected Dictionary<string, double?> GetDefaultValuesPreset()
        {
            var defaultPreset = new Dictionary<string, double?>();
            // Builds the "As Shot" values from each preset effect's DefaultValue, keyed by its
            // ParamName.
            foreach (var effect in _presetEffects) defaultPreset.Add(effect.ParamName, effect.DefaultValue);

            return defaultPreset;
        }

        private bool IsDefaultValuesPreset()
        {
            // True only when every preset effect is within 0.00001 of its default.
            return _presetEffects.All(effect => effect.Value.IsCloseTo(effect.DefaultValue, 0.00001));
        }

        protected IEffectDTO GetEffectDTO(string paramName)
        {
            return GetFullListEffects().FirstOrDefault(e => e.ParamName.EqualsIgnoreCase(paramName));
        }

        /// <summary>
        /// Order matters: Presets and _presetEffects must be set before UpdateCurrentPresetName
        /// reads them.
        /// </summary>
        internal void UpdatePresets()
        {
            Presets = GetPresets();
            _presetEffects = GetPresetEffects();
            SubscribePresetEffectsChanged();
            UpdateCurrentPresetName();
        }

        private void SubscribePresetEffectsChanged()
        {
            foreach (var effect in _presetEffects) effect.ValueChanged += EffectOnValueChanged;
        }

        private void EffectOnValueChanged()
        {
            UpdateCurrentPresetName();
        }

        /// <summary>
        /// Starts from the translated "Custom" and walks Presets in enumeration order, so the first
        /// match wins. When "As Shot" is not at its defaults, its stored values go through the
        /// general check like any other preset. A preset needs at least one non-null value; every
        /// such value must be within 0.00001, and a name with no matching effect fails. Example:
        /// {Temperature: 5000, Tint: null} matches whenever Temperature is 5000, whatever Tint is.
        /// </summary>
        private void UpdateCurrentPresetName()
        {
            var oldPresetName = CurrentPresetName;
            CurrentPresetName = "Custom".Translate();
            foreach (var preset in Presets)
            {
                if (preset.Key == DefaultValuesPresetName && IsDefaultValuesPreset())
                {
                    CurrentPresetName = DefaultValuesPresetName.Translate();
                    break;
                }

                if (null != preset.Value && preset.Value.Where(ec => ec.Value != null).ToList() is { Count: > 0 } list)
                {
                    var result = true;
                    foreach (var kvPair in list)
                    {
                        var effect = GetEffect(kvPair.Key);
                        if (null == effect)
                        {
                            result = false;
                            break;
                        }

                        result = result && effect.Value.IsCloseTo(kvPair.Value.Value, 0.00001 );
                        if(!result)
                            break;
                    }

                    if (result)
                    {
                        CurrentPresetName = preset.Key.Translate();
                        break;
                    }
                }
            }

            // Compares the translated names; the first call changes the name from null, so it
            // always raises the event.
            if (oldPresetName != CurrentPresetName)
            {
                RaiseCurrentPresetNameChanged();
            }
        }

        void RaiseCurrentPresetNameChanged()
        {
            CurrentPresetNameChanged?.Invoke();
        }


    }
}
