using System;
using System.Collections.Generic;
using System.Linq;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Storages;
using Common.Filters.Interfaces;
using Common.Infrastructure.Enums;
using MiplWrapper;
using Sydalin.Filters.Models.Effects;

namespace Sydalin.Filters.Models
{
    /// <summary>
    /// One filter of the panel: its description (the filter of the current layer, or a fresh one
    /// not yet added to it), a model for each of its effects, and the changes the user makes,
    /// sent to the document's filters service. The filter joins the layer on the first change.
    /// </summary>
    public abstract class FilterModel : IFilterModel
    {
        protected readonly FiltersGroupModel _filtersGroup;
        protected readonly IEffectsFactory _effectsFactory;
        protected IImageDocument _document;
        protected IFilterDTO _filterDTO;
        private readonly List<IEffectModel> _effects;

        /// <summary>
        /// Raised when the filter's description is replaced or its effects were updated.
        /// </summary>
        public event Action FilterUpdated;

        protected FilterModel(FiltersGroupModel filtersGroup, IFilterDTO filter, IImageDocument document, IEffectsFactory effectsFactory)
        {
            _filtersGroup = filtersGroup;
            _effectsFactory = effectsFactory;
            _document = document;
            _filterDTO = filter;
            _effects = GetFullListEffects().Select(effect => effectsFactory.CreateEffect(effect, document, this)).ToList();
        }

        public FilterType FilterType => _filterDTO.FilterType;

        public string Name => _filterDTO.Name;

        public MiplBlendMode BlendMode => _filterDTO.BlendMode;

        public bool IsFilterEnabled => _filterDTO.LayerEnabled == LayerEnabledEnum.Enable;

        public bool IsChanged => IsInDocument() && IsFilterChanged();

        public bool IsFilterApplicable => GetFilterApplicable();

        public virtual bool CanEnableFilter => true;

        protected IEnumerable<IEffectModel> Effects => _effects;

        public IFilterDTO GetDTO() => _filterDTO;

        public ILayer GetCurrentLayer() => _document?.CurrentLayer;

        public virtual void SetDocument(IImageDocument document)
        {
            _document = document;
        }

        /// <summary>
        /// Filters that need something in the image (a sky, a face) check for it here.
        /// </summary>
        public virtual void CheckFilterEnable(IImageDocument document)
        {
        }

        /// <summary>
        /// Takes another description of the same filter (from the layer, or a fresh one) and hands
        /// each effect model its effect of the new description.
        /// </summary>
        public void SetDTO(IFilterDTO filter)
        {
            _filterDTO = filter;
            var effects = GetFullListEffects().ToList();
            foreach (var model in _effects)
            {
                var effect = effects.FirstOrDefault(x => x.ParamName == model.ParamName && x.EffectName == model.EffectName);
                if (effect != null)
                {
                    model.UpdateModel(effect, _document);
                }
            }

            RaiseFilterUpdated();
        }

        /// <summary>
        /// Puts the filter on the current layer when it is not there yet; its description becomes
        /// the added one.
        /// </summary>
        public void AddToDocumentIfNeed()
        {
            if (_document?.CurrentLayer == null || IsInDocument())
            {
                return;
            }

            var filter = _document.FiltersService.AddFilter(_document, _filterDTO.FilterType, _filterDTO.Name);
            if (filter != null)
            {
                SetDTO(filter);
            }
        }

        public void SetEffectParameter(IEffectDTO effectData, double value, bool saveToHistory)
        {
            AddToDocumentIfNeed();
            var effect = FindEffect(effectData);
            _document?.FiltersService.SetEffectParameter(_document, _filterDTO.Name, _filterDTO.NameOriginal, effect, value, saveToHistory);
        }

        public void PreviewSetEffectParameter(IEffectDTO effectData, double value, OverlayPixelsTypeEnum pixelsType)
        {
            // The slider shown with the value it already has changes nothing: the filter stays off
            // the layer.
            if (!IsInDocument() && FindEffect(effectData).Value == value)
            {
                return;
            }

            AddToDocumentIfNeed();
            _document?.FiltersService.PreviewSetEffectParameter(_document, FindEffect(effectData), value, pixelsType);
        }

        public void SetOptionalData(IEffectDTO effectData, bool saveToHistory)
        {
            AddToDocumentIfNeed();
            var effect = FindEffect(effectData);
            effect.OptionalData = effectData.OptionalData;
            effect.OptionalDataInfo = effectData.OptionalDataInfo;
            _document?.FiltersService.SetOptionalDataEffect(_document, _filterDTO.Name, _filterDTO.FilterType, effect, saveToHistory);
        }

        public void PreviewSetOptionalData(IEffectDTO effectData, object newOptionalData)
        {
            AddToDocumentIfNeed();
            _document?.FiltersService.PreviewSetOptionalData(_document, FindEffect(effectData), newOptionalData);
        }

        public void SetBlendMode(MiplBlendMode blendMode)
        {
            AddToDocumentIfNeed();
            _document?.FiltersService.SetBlendMode(_document, _filterDTO.ParentLayerID, _filterDTO, blendMode);
            RaiseFilterUpdated();
        }

        public void PreviewBlendMode(uint layerID, MiplBlendMode blendMode)
        {
            if (IsInDocument())
            {
                _document.LayersManager.PreviewFilterBlendMode(_document, layerID, _filterDTO.ID, blendMode);
            }
        }

        public void SetFilterEnabled(bool isEnabled)
        {
            AddToDocumentIfNeed();
            _document?.FiltersService.SetFilterEnabled(_document, _filterDTO.ParentLayerID, _filterDTO.ID, _filterDTO.Name, isEnabled);
            RaiseFilterUpdated();
        }

        /// <summary>
        /// Sets the strength of the whole filter; a history step named stepName unless it is null.
        /// </summary>
        public void SetOpacity(double opacity, string stepName)
        {
            AddToDocumentIfNeed();
            if (_document == null)
            {
                return;
            }

            _document.FiltersService.SetFilterOpacity(_document, _filterDTO.ParentLayerID, _filterDTO.ID, opacity);
            if (stepName != null)
            {
                AddHistoryStep(_filterDTO.Name + ": " + stepName, ((int)Math.Round(opacity * 100)).ToString());
            }
        }

        public void PreviewSetOpacity(double opacity)
        {
            AddToDocumentIfNeed();
            _document?.FiltersService.PreviewUpdateOpacity(_document, _filterDTO.ParentLayerID, _filterDTO.ID, opacity);
        }

        public void AddHistoryStep(string name, string info)
        {
            _document?.HistoryService.AddStep(name, _document.CancellationToken, info);
        }

        /// <summary>
        /// Brings the effects back to their defaults on the layer.
        /// </summary>
        public virtual void Reset()
        {
            if (IsInDocument())
            {
                _document.FiltersService.ResetFilter(_document, _filterDTO);
            }

            foreach (var effect in _effects)
            {
                effect.Reset();
            }
        }

        /// <summary>
        /// Takes the filter off the layer; the panel keeps showing it with default values.
        /// </summary>
        public virtual void Delete()
        {
            if (IsInDocument())
            {
                _document.FiltersService.DeleteFilter(_document, _filterDTO, _document.CancellationToken);
            }
        }

        /// <summary>
        /// The layer's filter changed one of its effects: the effect's model follows.
        /// </summary>
        public virtual void UpdateEffect(IEffectDTO effect)
        {
            var model = _effects.FirstOrDefault(x => x.ParamName == effect.ParamName && x.EffectName == effect.EffectName);
            model?.UpdateModel(effect, _document);
        }

        /// <summary>
        /// A mask is painted on a filter of the layer only; the filter becomes the current layout.
        /// </summary>
        public virtual void PrepareModelForEditMask()
        {
            AddToDocumentIfNeed();
            if (IsInDocument())
            {
                _document.FiltersService.SelectedFilter(_document, _filterDTO);
            }
        }

        /// <summary>
        /// The filter whose mask a brush paints.
        /// </summary>
        public virtual IFilterDTO GetBrushFilter()
        {
            return _filterDTO;
        }

        public bool IsInDocument()
        {
            var filters = _document?.CurrentLayer?.FiltersGroup?.Filters;
            return filters != null && filters.Contains(_filterDTO);
        }

        /// <summary>
        /// The effects of the filter and of its sub-filters.
        /// </summary>
        public IEnumerable<IEffectDTO> GetFullListEffects()
        {
            return GetFullListEffects(_filterDTO);
        }

        protected virtual bool IsFilterChanged()
        {
            return _effects.Any(x => x.IsValueChanged);
        }

        protected virtual bool GetFilterApplicable()
        {
            return true;
        }

        /// <summary>
        /// The filter's extra data (choices of a combo box, white balance presets) by name.
        /// </summary>
        protected object GetExpandedFilterData(string paramName)
        {
            var layer = _document?.CurrentLayer;
            return layer == null
                ? null
                : FilterExpandedCollection.GetFilterExpandedData(layer.LayerType, layer.IsRaw, _filterDTO.FilterType, paramName);
        }

        protected abstract EffectModel GetEffect(string paramName);

        protected abstract EffectModel GetEffect(string paramName, string effectName);

        protected abstract OptionalDataModel<T> GetOptionalData<T>(string paramName);

        protected void RaiseFilterUpdated()
        {
            FilterUpdated?.Invoke();
        }

        private static IEnumerable<IEffectDTO> GetFullListEffects(IFilterDTO filter)
        {
            var effects = filter.Effects ?? Enumerable.Empty<IEffectDTO>();
            return filter.SubFilters == null ? effects : effects.Concat(filter.SubFilters.SelectMany(GetFullListEffects));
        }

        /// <summary>
        /// The effect of the current description that the given one (perhaps of the description
        /// the filter had before it joined the layer) stands for.
        /// </summary>
        private IEffectDTO FindEffect(IEffectDTO effectData)
        {
            var effects = GetFullListEffects().ToList();
            return effects.FirstOrDefault(x => ReferenceEquals(x, effectData))
                   ?? effects.FirstOrDefault(x => x.ParamName == effectData.ParamName && x.EffectName == effectData.EffectName)
                   ?? effectData;
        }
    }
}
