/*
 * Rebuilds a layer's filter group from a saved history property-list dictionary. ParseFiltersGroup
 * is the entry point: it parses the "SubLayersStates" array into filters through ParseFilter and
 * ParseDefaultFilter. Those clone the effect templates known for each filter type and fill their
 * values, optional data and child filters from the matching plist nodes, recursing through
 * ParseSubFilters for children. Filter metadata, workspaces and the group factory come from the
 * container, the cache manager resolves stored file references, and the number generator gives
 * each parsed filter a new ID. Once the filters are built, the group's identifier, UUID and amount
 * are set, and the develop filter's lens flags are copied onto the layer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Core.DataModels;
using Common.Core.DTO;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common;
using Common.Infrastructure.Common.Collections.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics.Loggers;
using Common.MVVM.Extensions;
using MiplWrapper;
using PListNet;
using PListNet.Nodes;
using Unity;


namespace Common.Core.Models.HistoryStep
{
    internal class DeserializeFiltersGroup
    {
        private readonly ICacheManager _cacheManager;
        private readonly INumberGeneratorService _numberGeneratorService;
        private readonly IFiltersInfo _filtersInfo;
        private readonly IWorkspacesList _workspacesList;
        private readonly IFiltersGroupFactory _filtersGroupFactory;


        /// <summary>
        /// Three dependencies are resolved from the global container here, so IFiltersInfo,
        /// IWorkspacesList and IFiltersGroupFactory must already be registered when this object is
        /// constructed.
        /// </summary>
        internal DeserializeFiltersGroup(ICacheManager cacheManager, INumberGeneratorService numberGeneratorService)
        {
            _filtersInfo = IOContainer.Instance.Resolve<IFiltersInfo>();
            _workspacesList = IOContainer.Instance.Resolve<IWorkspacesList>();
            _filtersGroupFactory = IOContainer.Instance.Resolve<IFiltersGroupFactory>();
            _cacheManager = cacheManager;
            _numberGeneratorService = numberGeneratorService;
        }

        internal IFiltersGroupDTO ParseFiltersGroup<T>(DictionaryNode node, ILayer layer,
            IDeserializeSpecific<T> deserializeSpecific) where T : IImageDocument
        {
            var filterGroup = _filtersGroupFactory.CreateFiltersGroupDTO();
            filterGroup.Amount = layer.FiltersAmount;
            // "User" is the default identifier and is kept unless the visible filters match a
            // saved workspace below.
            filterGroup.GroupIdentifier = "User";
            filterGroup.SetFilters(ParseFilters(deserializeSpecific, node, layer));
            filterGroup.Uuid = PListParseHelper.GetValueStringNode(node, "PresetUUID");

            // Hidden filters are left out of the workspace match, so a group is recognised only by
            // the filters the user can see.
            var visibleFilters = filterGroup.Filters.Where(f => !f.IsHidden).ToList();
            var workspace = _workspacesList.FindWorkspace(visibleFilters);
            if (workspace != null)
            {
                // The workspace ID is written both to the group and to the layer, and the layer's
                // setter is reached through the concrete Layer type.
                filterGroup.GroupIdentifier = workspace.Identifier;
                (layer as Layer).SetWorkspaceId(workspace.Identifier);
            }
            // A missing or empty "PresetUUID" is replaced by a fresh GUID, so every group returned
            // here has a UUID.
            if (string.IsNullOrEmpty(filterGroup.Uuid))
            {
                filterGroup.Uuid = Guid.NewGuid().ToString();
            }

            // The stored "EffectsAmount" replaces the amount copied from the layer at the start.
            filterGroup.Amount = PListParseHelper.GetValueRealNode(node, "EffectsAmount");

            // This runs last because it reads the filters already set on the group.
            SetLayerDevelopParameters(layer, filterGroup);

            return filterGroup;
        }

        /// <summary>
        /// Restores a filter's mask link from "HistoryMaskName". The file name without its
        /// extension must parse as a GUID; for example "{guid}.png" gives that GUID. A null node,
        /// an empty name or a name that is not a GUID leaves the filter unchanged.
        /// </summary>
        protected void SetFilterMaskState(DictionaryNode node, FilterDTO filter)
        {
            if (node == null)
                return;

            string maskName = PListParseHelper.GetValueStringNode(node, "HistoryMaskName");
            if (string.IsNullOrEmpty(maskName))
                return;

            string fileName = Path.GetFileNameWithoutExtension(maskName);
            if (Guid.TryParse(fileName, out var maskId))
            {
                filter.SetMaskStateFromHistory(maskId);
            }
        }

        #region Parsing of filter's elements

        /// <summary>
        /// Top-level filters come from the root's "SubLayersStates" array in stored order. Entries
        /// with no "LayerIdentifier" or with an unknown type yield null and are dropped, and a
        /// missing array gives an empty list.
        /// </summary>
        private List<IFilterDTO> ParseFilters<T>(IDeserializeSpecific<T> deserializeSpecific, DictionaryNode rootNode,
            ILayer layer) where T : IImageDocument
        {
            List<IFilterDTO> filters = new List<IFilterDTO>();
            var filtersArray = PListParseHelper.GetArrayNode(rootNode, "SubLayersStates");
            if (filtersArray != null)
            {
                foreach (PNode node in filtersArray)
                {
                    var intermediateFilter = ParseFilter(deserializeSpecific, node as DictionaryNode, layer);
                    filters.AddIfNotNull(intermediateFilter);
                }
            }

            return filters;
        }

        /// <summary>
        /// The stored identifier is mapped to a filter type by the document-specific deserializer,
        /// so the mapping depends on T. An unknown type is logged as a warning and gives null.
        /// </summary>
        private IFilterDTO ParseFilter<T>(IDeserializeSpecific<T> deserializeSpecific, DictionaryNode filterNode,
            ILayer layer) where T : IImageDocument
        {
            string identifierFilter = PListParseHelper.GetValueStringNode(filterNode, "LayerIdentifier");
            if (string.IsNullOrEmpty(identifierFilter))
            {
                return null;
            }

            var type = deserializeSpecific.DeserializeFilterIdentifier(identifierFilter);

            AdjustmentLayerInfo filterInfo =
                _filtersInfo.GetAdjustmentLayerInfo(type);
            if (filterInfo == null)
            {
                Log.Warning("CAN NOT PARSE FILTER: " + identifierFilter + " !");
                return null;
            }

            return ParseDefaultFilter(deserializeSpecific, filterInfo, filterNode, layer);
        }

        /// <summary>
        /// Builds one filter from its metadata with a fresh ID, then applies the stored flags,
        /// mask, effects, children and saved state. The effect list is driven by the metadata for
        /// this layer's type and raw flag, not by the plist. Each known effect looks up its entry
        /// in "EffectsArray" and then the "Parameters" dictionary keyed by its ParamName. An effect
        /// with no stored entry is parsed with a null node and keeps its template values.
        /// </summary>
        private IFilterDTO ParseDefaultFilter<T>(IDeserializeSpecific<T> deserializeSpecific,
            AdjustmentLayerInfo filterInfo, DictionaryNode filterNode, ILayer layer) where T : IImageDocument
        {
            var filterDto = new FilterDTO(
                filterInfo.FilterType,
                filterInfo.Name,
                filterInfo.NameOriginal,
                filterInfo.Order,
                filterInfo.EffectsGroups,
                _numberGeneratorService.GetNextID());

            SetFilterValues(filterNode, filterDto);
            SetFilterMaskState(filterNode, filterDto);

            List<IEffectDTO> effects = new List<IEffectDTO>();
            var valueWorkspaces = PListParseHelper.GetArrayNode(filterNode, "EffectsArray");
            foreach (var effect in filterInfo.GetEffects(layer.LayerType, layer.IsRaw).Cast<EffectDTO>()
                         .ToList())
            {
                DictionaryNode paramNode = null;
                DictionaryNode effectNode =
                    deserializeSpecific.GetEffectsListNode(valueWorkspaces, effect.EffectName,
                        filterInfo.IsRawSpecificFilter());
                if (effectNode != null)
                {
                    paramNode = PListParseHelper.GetDictionaryNode(
                        PListParseHelper.GetDictionaryNode(effectNode,
                            "Parameters"), effect.ParamName);
                }

                var effectDTO = ParseEffect(deserializeSpecific, effect, paramNode, layer);
                effects.Add(effectDTO);
            }

            // Children are parsed recursively from this node's own "SubLayersStates" array, so
            // nesting goes as deep as the metadata's Child lists.
            filterDto.SubFilters = ParseSubFilters(deserializeSpecific, filterInfo.Child, filterNode, layer);
            filterDto.Effects = effects;

            // A stored "Identifier" GUID restores the filter's history state. An absent or
            // malformed value leaves the filter as built.
            if (Guid.TryParse(PListParseHelper.GetValueStringNode(filterNode, "Identifier"),
                    out var uuid))
            {
                filterDto.SetStateFromHistory(uuid);
            }

            return filterDto;
        }

        /// <summary>
        /// Child filters follow the order of the metadata's Child list, not the stored order. Each
        /// child is matched to the stored entry whose "LayerIdentifier" equals its identifier. The
        /// method returns null, not an empty collection, when the metadata has no children or the
        /// node has no "SubLayersStates" array or an empty one.
        /// </summary>
        private IExtendedReadOnlyCollection<IFilterDTO>
            ParseSubFilters<T>(IDeserializeSpecific<T> deserializeSpecific, List<AdjustmentLayerInfo> subFilters,
                DictionaryNode nodeFilter, ILayer layer) where T : IImageDocument
        {
            var filters = new List<IFilterDTO>();
            var subLayersArray =
                PListParseHelper.GetArrayNode(nodeFilter, "SubLayersStates");
            if (subFilters == null || subLayersArray == null || subLayersArray.Count == 0)
            {
                return null;
            }

            foreach (var filterNode in subFilters)
            {
                var subLayerNode =
                    PListParseHelper.SelectNodeFromArray(subLayersArray, "LayerIdentifier",
                        filterNode.Identifier);
                filters.AddIfNotNull(ParseDefaultFilter(deserializeSpecific, filterNode, subLayerNode, layer));
            }

            return filters.ToExtendedReadOnly();
        }

        /// <summary>
        /// Copies known keys of a filter node onto the filter. "Name" and unknown keys are ignored,
        /// and a null node does nothing. Each value is cast to its expected node type, so a value
        /// of any other type throws InvalidCastException.
        /// </summary>
        private void SetFilterValues(DictionaryNode filterNode, FilterDTO filter)
        {
            foreach (var item in filterNode.OrEmptyIfNull())
            {
                switch (item.Key)
                {
                    case "Name":
                        break;
                    case "Enabled":
                        var enabled = ((BooleanNode)item.Value).Value;
                        // True maps to Enable and false to DisableByUser. The comparisons only
                        // skip assigning a value the filter already has.
                        if (enabled && filter.LayerEnabled != LayerEnabledEnum.Enable)
                            filter.LayerEnabled = LayerEnabledEnum.Enable;
                        if (!enabled && filter.LayerEnabled != LayerEnabledEnum.DisableByUser)
                            filter.LayerEnabled = LayerEnabledEnum.DisableByUser;
                        break;
                    case "Hidden":
                        var isHidden = ((BooleanNode)item.Value).Value;
                        filter.SetIsHiddenFilter(isHidden);
                        break;
                    case "Amount":
                        var amount = ((RealNode)item.Value).Value;
                        filter.Opacity = amount;
                        break;
                    case "BlendModeIdentifier":
                        // A blend mode string that does not parse leaves the filter's blend mode
                        // as it was.
                        var blendMode = MiplBlendMode.TryParse(((StringNode)item.Value).Value);
                        if (blendMode == null)
                            break;
                        filter.BlendMode = blendMode.Value;
                        break;
                    case "BlendModeModified":
                        var blendModeModified = ((BooleanNode)item.Value).Value;
                        filter.IsBlendModeChanged = blendModeModified;
                        break;
                }
            }
        }

        /// <summary>
        /// Always returns a clone of the template effect, never the template itself. Temperature
        /// and Tint on a raw image layer are wrapped in NormalizedEffectDTO so that they also carry
        /// a normalized value.
        /// </summary>
        private IEffectDTO ParseEffect<T>(IDeserializeSpecific<T> deserializeSpecific, EffectDTO effectDTO,
            DictionaryNode parameterNode, ILayer layer) where T : IImageDocument
        {
            EffectDTO effectDto =
                (layer.IsRaw && (layer.LayerType == LayerTypeEnum.Image) &&
                 (effectDTO.ParamName == "Temperature" ||
                  effectDTO.ParamName == "Tint"))
                    ? new NormalizedEffectDTO((EffectDTO)effectDTO.Clone())
                    : (EffectDTO)effectDTO.Clone();

            // With no parameter node the template's own data type is used, so the check below
            // passes and the effect is filled from defaults.
            var dataType = effectDto.OptionalDataType;
            if (parameterNode != null)
            {
                dataType =
                    (OptionalDataTypes)PListParseHelper.GetValueLongNode(parameterNode,
                        "OptionalDataType");
            }

            // If the stored OptionalDataType differs from the template's, the stored parameter is
            // not applied. The clone is returned with template values, and value parsing, optional
            // data and the converter copy are all skipped.
            if (dataType != effectDto.OptionalDataType)
            {
                return effectDto;
            }

            // Value is computed with the template's converter, because the clone's converters are
            // only copied at the end of this method.
            effectDto.Value = ParseValue(parameterNode, effectDTO);
            SetNormalizeValue(effectDto, parameterNode);
            effectDto.OptionalData =
                ParseOptionalData(deserializeSpecific, effectDto.OptionalDataType, parameterNode,
                    effectDTO.OptionalData);
            effectDto.OptionalDataInfo = ParseOptionalDataInfo(effectDto.OptionalDataType, parameterNode);
            effectDto.ConverterToMipl = effectDTO.ConverterToMipl;
            effectDto.ConverterToModel = effectDTO.ConverterToModel;
            return effectDto;
        }

        /// <summary>
        /// Wrapped Temperature and Tint effects get NormalizedValue from the node. For Temperature
        /// or Tint effects that were not wrapped, the same reading replaces Value unless it is NaN.
        /// </summary>
        private void SetNormalizeValue(EffectDTO effectDto, DictionaryNode parameterNode)
        {
            if (effectDto is NormalizedEffectDTO normalizedEffectDto)
            {
                normalizedEffectDto.NormalizedValue = ParseNormalizedValue(parameterNode,
                    new NormalizedEffectDTO(normalizedEffectDto));
            }
            else if ((effectDto.ParamName == "Temperature") ||
                     (effectDto.ParamName == "Tint"))
            {
                var testNormalizedValue =
                    ParseNormalizedValue(parameterNode, new NormalizedEffectDTO(effectDto));
                if (!double.IsNaN(testNormalizedValue))
                {
                    effectDto.Value = testNormalizedValue;
                }
            }
        }

        /// <summary>
        /// Reads "NormalizedValue" first, then "Value", and returns 0 if neither is present. NaN is
        /// returned only when there is no node or no model converter.
        /// </summary>
        private double ParseNormalizedValue(DictionaryNode parameterNode, NormalizedEffectDTO effectDTO)
        {
            if (parameterNode == null || effectDTO.ConverterToModel == null)
            {
                return double.NaN;
            }

            var value = PListParseHelper.GetValue(parameterNode, "NormalizedValue");
            if (!value.HasValue)
            {
                value = PListParseHelper.GetValue(parameterNode, "Value");
            }

            return value ?? 0;
        }

        /// <summary>
        /// With no node or no converter the template default is returned. Otherwise the stored real
        /// is narrowed to float before it is passed through the converter.
        /// </summary>
        private double ParseValue(DictionaryNode parameterNode, EffectDTO effectDTO)
        {
            if (parameterNode == null || effectDTO.ConverterToModel == null)
            {
                return effectDTO.Default;
            }

            double value = PListParseHelper.GetValueRealNode(parameterNode, "Value");
            value = effectDTO.ConverterToModel((float)value, effectDTO);
            return value;
        }

        /// <summary>
        /// Only NamedString data has extra info, which is the original file name taken from the
        /// "OptionalData" dictionary. Every other case returns null.
        /// </summary>
        private string ParseOptionalDataInfo(OptionalDataTypes optionalDataType, DictionaryNode parameterNode)
        {
            if (parameterNode == null)
            {
                return null;
            }

            if (optionalDataType == OptionalDataTypes.NamedString)
            {
                DictionaryNode optionalDataNode =
                    PListParseHelper.GetDictionaryNode(parameterNode, "OptionalData");
                if (optionalDataNode != null)
                {
                    return PListParseHelper.GetValueStringNode(optionalDataNode, "MPParameterOptionalDataOrigFileNameKey");
                }
            }

            return null;
        }

        /// <summary>
        /// Resolves a file reference stored as a dictionary. A cached file name is turned into a
        /// full path by the cache manager first; the stored path key is looked up only if that name
        /// is empty. Returns null when neither key is present.
        /// </summary>
        private string DeserializeStringParameterFromDictNode(DictionaryNode parameterNode)
        {
            DictionaryNode optionalDataParamsNode =
                PListParseHelper.GetDictionaryNode(parameterNode, "OptionalData");
            if (optionalDataParamsNode != null)
            {
                var valueFileName =
                    PListParseHelper.GetValueStringNode(optionalDataParamsNode,
                        "MPCachedFileNameOptionalDataKey");
                if (!string.IsNullOrEmpty(valueFileName))
                {
                    return _cacheManager.GetFullPathToResource(valueFileName);
                }

                var fullPath =
                    PListParseHelper.GetValueStringNode(optionalDataParamsNode,
                        "MPParameterOptionalDataPathKey");
                if (!string.IsNullOrEmpty(fullPath))
                {
                    return _cacheManager.GetPathFileByKey(fullPath);
                }
            }

            return null;
        }

        /// <summary>
        /// A plain-string "OptionalData" is decoded by the document-specific deserializer, which is
        /// given the cache manager. A null or empty string gives null.
        /// </summary>
        private string DeserializeStringParameterFromStringNode<T>(IDeserializeSpecific<T> deserializeSpecific,
            DictionaryNode parameterNode) where T : IImageDocument
        {
            string valueSting = PListParseHelper.GetValueStringNode(parameterNode, "OptionalData");
            if (!string.IsNullOrEmpty(valueSting))
            {
                return deserializeSpecific.DeserializeEffectOptionalData(_cacheManager, valueSting);
            }

            return null;
        }

        /// <summary>
        /// Falls back to the template's optional data whenever nothing usable is stored. That
        /// covers no node, a missing real array, a null string result, and any data type other than
        /// ArrayReal, String or NamedString.
        /// </summary>
        private object ParseOptionalData<T>(IDeserializeSpecific<T> deserializeSpecific,
            OptionalDataTypes optionalDataType, DictionaryNode parameterNode, object miplOptionalData)
            where T : IImageDocument
        {
            if (parameterNode == null)
            {
                return miplOptionalData;
            }

            switch (optionalDataType)
            {
                case OptionalDataTypes.ArrayReal:
                    var nodeData = PListParseHelper.GetArrayNode(parameterNode, "OptionalData");
                    if (nodeData != null)
                    {
                        return PListParseHelper.GetListRealNode(nodeData, "OptionalData");
                    }

                    break;
                case OptionalDataTypes.String:
                case OptionalDataTypes.NamedString:
                    var answer = string.Empty;
                    // String data may be stored either as a plain string or as a dictionary of
                    // file keys, and each form is decoded differently.
                    if (PListParseHelper.CheckDictionaryNodeIsStringNode(parameterNode, "OptionalData"))
                    {
                        answer = DeserializeStringParameterFromStringNode(deserializeSpecific, parameterNode);
                    }
                    else
                    {
                        answer = DeserializeStringParameterFromDictNode(parameterNode);
                    }

                    if (answer != null)
                    {
                        return answer;
                    }

                    break;
            }

            return miplOptionalData;
        }

        #endregion

        /// <summary>
        /// Copies lens-correction flags from the sub-filters of the first DEVELOP filter to the
        /// layer's develop parameters. A flag found in no sub-filter leaves the layer's setting
        /// unchanged. Nothing happens when there is no develop filter or it has no sub-filters.
        /// </summary>
        private void SetLayerDevelopParameters(ILayer layer, IFiltersGroupDTO filtersGroup)
        {
            var raw = filtersGroup.Filters?.FirstOrDefault(x => x.FilterType == FilterType.DEVELOP);

            IEffectDTO autoLensCorrectionOn = null;
            IEffectDTO chromaticAberrationOn = null;
            IEffectDTO defringeOn = null;

            if (raw?.SubFilters != null)
            {
                // Each flag is taken from the first sub-filter holding it, and the search stops
                // once all three are found.
                foreach (var subLayers in raw.SubFilters)
                {
                    autoLensCorrectionOn = autoLensCorrectionOn ??
                        subLayers.Effects.FirstOrDefault(y => y.ParamName == "AutoLensCorrectionOn");
                    chromaticAberrationOn = chromaticAberrationOn ??
                        subLayers.Effects.FirstOrDefault(y => y.ParamName == "ChromaticAberrationOn");
                    defringeOn = defringeOn ?? subLayers.Effects.FirstOrDefault(y => y.ParamName == "DefringeOn");

                    if (autoLensCorrectionOn != null && chromaticAberrationOn != null && defringeOn != null)
                    {
                        break;
                    }
                }

                if (autoLensCorrectionOn != null)
                {
                    layer.DevelopParameters.FixLensDistortion = autoLensCorrectionOn.Value;
                }

                if (chromaticAberrationOn != null)
                {
                    layer.DevelopParameters.RemoveChromaticAberration = chromaticAberrationOn.Value;
                }

                if (defringeOn != null)
                {
                    layer.DevelopParameters.Defringe = defringeOn.Value;
                }
            }
        }
    }
}
