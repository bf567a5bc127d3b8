/*
 * Converts a property-list preset, read with PListNet, into an IFiltersGroupDTO. GetPreset stores
 * the preset path and the "CachedResources" table in thread-static fields, fills the group's
 * header values, then hands the "AdjustmentLayers" array to ParseFilters. Each layer goes through
 * ParseFilter and ParseDefaultFilter, which walk the effects that filters info defines for that
 * layer and fill a clone of each reference effect from the matching parameter node. String
 * optional data is resolved by ParseFileName to a file inside the preset's folder, using the two
 * thread-static fields set earlier. Any exception raised during GetPreset is wrapped in a new
 * exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Common;
using Common.Infrastructure.Common.Collections.Interfaces;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Loggers;
using Common.MVVM.Extensions;
using Common.Core.Storages;
using Common.Core.DataModels;
using Common.Core.DTO;
using MiplWrapper;
using PListNet;
using PListNet.Nodes;

namespace Common.Core.Processing.Presets
{
    /// <summary>
    /// Class for deserialize plist to IFiltersGroupDTO
    /// </summary>
    public class PresetDeserializer : IPresetDeserializer
    {
        #region Fields

        /// <summary>
        /// Maps a layer identifier to its AdjustmentLayerInfo; identifiers it does not know make
        /// ParseDefaultFilter return null, so the layer is dropped.
        /// </summary>
        private readonly IFiltersInfo _filtersInfo;
        /// <summary>
        /// These two are static and kept per thread. GetPreset sets them and ParseFileName
        /// reads them later on the same thread, so GetPreset calls on different threads each
        /// resolve resources against their own preset.
        /// </summary>
        [ThreadStatic]
        private static string _pathToPreset;
        /// <summary>
        /// Null when the preset has no "CachedResources" node; ParseFileName then resolves every
        /// resource to an empty string.
        /// </summary>
        [ThreadStatic]
        private static List<Tuple<string, string>> _listResources;
        /// <summary>
        /// Creates the empty group DTO that GetPreset fills.
        /// </summary>
        private readonly IFiltersGroupFactory _filtersGroupFactory;

        #endregion

        #region Ctors

        /// <summary>
        /// Create <see cref="PresetDeserializer"/>.
        /// </summary>
        /// <param name="filtersInfo">The <see cref="IFiltersInfo"/>.</param>
        public PresetDeserializer(IFiltersInfo filtersInfo, IFiltersGroupFactory filtersGroupFactory)
        {
            _filtersInfo = filtersInfo;
            _filtersGroupFactory = filtersGroupFactory;
        }

        #endregion

        #region Public methods

        /// <inheritdoc />
        public IFiltersGroupDTO GetPreset(DictionaryNode rootNode, string path, string presetName, int idGroup)
        {
            // Set before parsing starts because ParseFileName, reached through ParseFilters, needs
            // the preset folder. The value stays set after GetPreset returns, until the next call
            // on the same thread.
            _pathToPreset = path;

            try
            {
                // The id comes from the static counter, so each call uses up one id even when
                // parsing later throws.
                var filtersGroupDTO = _filtersGroupFactory.CreateFiltersGroupDTO(GetIdPreset());
                filtersGroupDTO.Name = presetName;

                // Must run before ParseFilters, since ParseFileName looks resource keys up in this
                // list.
                _listResources = GetCachedResources(rootNode);

                filtersGroupDTO.GroupIdentifier = PListParseHelper.GetValueStringNode(rootNode, "group_identifier");
                // The "Custom" group identifier is stored as "User".
                if (filtersGroupDTO.GroupIdentifier == "Custom")
                {
                    filtersGroupDTO.GroupIdentifier = "User";
                }

                // The long is cast to byte; in the default unchecked context a value of 300 keeps
                // only its low byte and becomes 44.
                filtersGroupDTO.Priority = (byte)PListParseHelper.GetValueLongNode(rootNode, "priority");

                filtersGroupDTO.SetFilters(ParseFilters(rootNode));

                filtersGroupDTO.IdGroup = idGroup;
                filtersGroupDTO.Uuid = PListParseHelper.GetValueStringNode(rootNode, "uuid");

                // Every parsed preset starts at full strength, 1.0.
                filtersGroupDTO.Amount = 1d;

                return filtersGroupDTO;
            }
            catch (Exception ex)
            {
                // The original exception is kept as InnerException.
                throw new Exception("File of preset not parse", ex);
            }
        }

        #endregion

        #region Internals

        /// <summary>
        /// Turns the "CachedResources" dictionary into key/path pairs in the node's enumeration
        /// order; a value that is not a string node gives a null path.
        /// </summary>
        internal static List<Tuple<string, string>> GetCachedResources(DictionaryNode rootNode)
        {
            DictionaryNode cachedResourcesNode = PListParseHelper.GetDictionaryNode(rootNode, "CachedResources");

            if (cachedResourcesNode == null)
            {
                return null;
            }

            List<Tuple<string, string>> listResource = new List<Tuple<string, string>>();

            foreach (KeyValuePair<string, PNode> pair in cachedResourcesNode)
            {
                listResource.Add(new Tuple<string, string>(pair.Key, (pair.Value as StringNode)?.Value));
            }

            return listResource;
        }

        /// <summary>
        /// Keeps layers in file order and drops any layer that ParseFilter rejects with null.
        /// </summary>
        internal List<IFilterDTO> ParseFilters(DictionaryNode rootNode)
        {
            List<IFilterDTO> filters = new List<IFilterDTO>();

            ArrayNode filtersArray = PListParseHelper.GetArrayNode(rootNode, "AdjustmentLayers");
            foreach (var filterNode in filtersArray)
            {
                DictionaryNode filterDictionaryNode = filterNode as DictionaryNode;

                var filter = ParseFilter(filterDictionaryNode);

                if (filter != null)
                {
                    filters.Add(filter);
                }
            }
            return filters;
        }

        #endregion

        #region Private static methods

        /// <summary>
        /// Shared by all instances and threads; ids start at 65535 and increase by one per preset.
        /// </summary>
        private static uint _lastIdUserPreset = 65535u;

        /// <summary>
        /// Post-increment returns the current value first: the first call gives 65535, the next
        /// 65536.
        /// </summary>
        private static uint GetIdPreset()
        {
            return _lastIdUserPreset++;
        }

        /// <summary>
        /// Turns a resource key into an absolute file path. Example: key mapped to "/tex/a.png"
        /// with the preset at "C:\p\x.plist" gives "C:\p\tex\a.png". Returns an empty string when
        /// the key is not listed, the path leaves the preset folder, or the file does not exist.
        /// </summary>
        private static string ParseFileName(string optionalDataPath)
        {
            // With duplicate keys the first entry wins.
            Tuple<string, string> resource = _listResources?.FirstOrDefault(x => x.Item1 == optionalDataPath);

            if (resource == null)
            {
                return string.Empty;
            }

            string absoluteNeed = resource.Item2.TrimStart('/');
            string localNeed = absoluteNeed.Replace("/", "\\");

            // A path with no directory part gives an empty folder, which IsInsideFolder treats as
            // the current directory.
            string presetFolder = Path.GetDirectoryName(_pathToPreset) ?? string.Empty;
            string result = Path.Combine(presetFolder, localNeed);
            // Rejects resource paths that use ".." or rooted segments to point outside the preset
            // folder.
            if (!IsInsideFolder(presetFolder, result) || !File.Exists(result))
            {
                return string.Empty;
            }

            return result;
        }

        /// <summary>
        /// Compares full paths, ignoring case. The trailing separator stops "C:\p" from matching
        /// "C:\p2\file"; an empty folder means the current directory.
        /// </summary>
        private static bool IsInsideFolder(string folder, string path)
        {
            string folderFull = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            if (!folderFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                folderFull += Path.DirectorySeparatorChar;
            }

            string pathFull = Path.GetFullPath(path);
            return pathFull.StartsWith(folderFull, StringComparison.OrdinalIgnoreCase);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// When running as the AdobePs application, the identifier is passed through FilterType and
        /// back to its description, so aliases such as the HDR structure layer load as their plain
        /// equivalent.
        /// </summary>
        private IFilterDTO ParseFilter(DictionaryNode filterNode)
        {
            var layerIdentifier = PListParseHelper.GetValueStringNode(filterNode, "Identifier");

            if (ApplicationHelper.Instance.AppInfo.ApplicationID == ApplicationIDEnum.AdobePs)
            {
                layerIdentifier = DeserializeFilterIdentifier(layerIdentifier).GetDescription();
            }

            return ParseDefaultFilter(layerIdentifier, filterNode);
        }

        /// <summary>
        /// HDRStructureLayer maps to StructureLayer; every other type is returned unchanged.
        /// </summary>
        private static FilterType DeserializeFilterIdentifier(string filterIdentifier)
        {
            FilterType resultFilter = filterIdentifier.ToFilterType();

            if (resultFilter == FilterType.HDRStructureLayer)
            {
                return FilterType.StructureLayer;
            }

            return resultFilter;
        }

        /// <summary>
        /// Builds one filter from the layer definition, not from the file. Effects the definition
        /// lists but the file lacks keep default values, and effects that only the file contains
        /// are ignored.
        /// </summary>
        private IFilterDTO ParseDefaultFilter(string filterIdentifier, DictionaryNode filterNode)
        {
            AdjustmentLayerInfo adjustmentLayerInfo = _filtersInfo.GetAdjustmentLayerInfo(filterIdentifier);
            // An unknown layer is logged and skipped rather than failing the whole preset.
            if (adjustmentLayerInfo == null)
            {
                Log.Warning("CAN NOT PARSE FILTER: " + filterIdentifier + " !");
                return null;
            }

            var filterDTO = new FilterDTO(adjustmentLayerInfo.Identifier.ToFilterType(), adjustmentLayerInfo?.Name ?? string.Empty, adjustmentLayerInfo?.NameOriginal ?? string.Empty, adjustmentLayerInfo.Order, adjustmentLayerInfo.EffectsGroups);

            List<IEffectDTO> effects = new List<IEffectDTO>();

            filterDTO.BlendMode = ParseBlendMode(filterNode);
            filterDTO.LayerEnabled = ParseEnabled(filterNode);
            ArrayNode parametersArray = PListParseHelper.GetArrayNode(filterNode, "Effects");

            // The definition's effects drive the loop, so the effect order always matches filters
            // info.
            var layerEffects = adjustmentLayerInfo.GetEffects().ToList();

            foreach (var layerEffect in layerEffects)
            {
                DictionaryNode parameterDictionaryNode = null;
                DictionaryNode effectDictionaryNode = PListParseHelper.SelectNodeFromArray(parametersArray,
                    "Identifier",
                    layerEffect.EffectName);

                // Raw and HDR effect names fall back to the identifiers of their non-raw or
                // non-HDR counterparts when the file stores only those.
                if (effectDictionaryNode == null)
                {
                    switch (layerEffect.EffectName)
                    {
                        case "MIPLRawWhiteBalanceEffect":
                            effectDictionaryNode =
                                PListParseHelper.SelectNodeFromArray(parametersArray, "Identifier",
                                    "MIPLWhiteBalanceEffect");
                            break;

                        case "MIPLStructureHDREffect":
                            effectDictionaryNode =
                                PListParseHelper.SelectNodeFromArray(parametersArray, "Identifier",
                                    "MIPLStructureEffect");
                            break;
                        case "MIPLRawDevelopCommonEffectID":
                            effectDictionaryNode = PListParseHelper.SelectNodeFromArray(parametersArray, "Identifier", "MIPLDevelopCommonEffectID");
                            break;
                    }
                }

                if (effectDictionaryNode != null)
                {
                    DictionaryNode parametersNode =
                        PListParseHelper.GetDictionaryNode(effectDictionaryNode, "Parameters");

                    parameterDictionaryNode =
                        PListParseHelper.GetDictionaryNode(parametersNode, layerEffect.ParamName);
                }

                // A null parameter node means the effect or its parameter was not found, and
                // ParseEffect then keeps defaults.
                effects.Add(ParseEffect(layerEffect, parameterDictionaryNode));
            }

            // Sub-layers are parsed recursively with the same ParseFilter rules.
            filterDTO.SubFilters = ParseSubLayers(filterNode);

            filterDTO.Effects = effects;
            return filterDTO;
        }

        /// <summary>
        /// Only an explicit false disables the layer; a missing key or a read error leaves it
        /// enabled, and the error is logged.
        /// </summary>
        private static LayerEnabledEnum ParseEnabled(DictionaryNode filterNode)
        {
            LayerEnabledEnum ret = LayerEnabledEnum.Enable;
            try
            {
                bool? nextVal =
                    PListParseHelper.GetValueBooleanNullableNode(filterNode, "Enabled");
                ret = nextVal.HasValue && !nextVal.Value ? LayerEnabledEnum.DisableByUser : LayerEnabledEnum.Enable;
            }
            catch (Exception ex)
            {
                Log.Warning(ex);
            }
            return ret;
        }

        /// <summary>
        /// A missing, empty, unparseable or failing blend mode value falls back to Normal.
        /// </summary>
        private static MiplBlendMode ParseBlendMode(DictionaryNode filterNode)
        {
            MiplBlendMode ret;
            try
            {
                var blendMode = PListParseHelper.GetValueStringNode(filterNode, "BlendModeIdentifier");
                if (string.IsNullOrEmpty(blendMode))
                {
                    ret = MiplBlendMode.Normal;
                }
                else
                {
                    ret = MiplBlendMode.TryParse(blendMode) ?? MiplBlendMode.Normal;
                }
            }
            catch
            {
                ret = MiplBlendMode.Normal;
            }

            return ret;
        }

        /// <summary>
        /// Returns null, not an empty collection, when the layer has no "Sublayers" node; otherwise
        /// its nested "AdjustmentLayers" are parsed like top-level ones.
        /// </summary>
        private IExtendedReadOnlyCollection<IFilterDTO> ParseSubLayers(DictionaryNode filterNode)
        {
            DictionaryNode sublayersNode = PListParseHelper.GetDictionaryNode(filterNode, "Sublayers");

            if (sublayersNode == null)
            {
                return null;
            }

            ArrayNode symbols = PListParseHelper.GetArrayNode(sublayersNode, "AdjustmentLayers");
            List<IFilterDTO> filters = new List<IFilterDTO>();

            foreach (PNode subNode in symbols)
            {
                DictionaryNode next = subNode as DictionaryNode;

                IFilterDTO filter = ParseFilter(next);

                if (filter != null)
                {
                    filters.Add(filter);
                }
            }

            return filters.ToExtendedReadOnly();
        }

        /// <summary>
        /// Searches the arrays in order and returns the named parameter of the first effect found;
        /// null when no array holds the effect.
        /// </summary>
        private static DictionaryNode SearchNodeInList(List<ArrayNode> arrayNode, string MiplEffectName, string MiplParamName)
        {
            foreach (var node in arrayNode)
            {
                DictionaryNode effectDictionaryNode = PListParseHelper.SelectNodeFromArray(node, "Identifier", MiplEffectName);

                if (effectDictionaryNode != null)
                {
                    DictionaryNode parametersNode = PListParseHelper.GetDictionaryNode(effectDictionaryNode, "Parameters");

                    return PListParseHelper.GetDictionaryNode(parametersNode, MiplParamName);
                }
            }

            return null;
        }

        /// <summary>
        /// Works on a clone, so the reference effect definitions shared through filters info stay
        /// unchanged. A file whose OptionalDataType differs from the definition's gets the clone
        /// back with its values untouched, except the texture overlay's Texture parameter, which is
        /// allowed to differ.
        /// </summary>
        private static IEffectDTO ParseEffect(IEffectDTO effectDTO, DictionaryNode parameterNode)
        {
            // create copy of reference effect dto
            var resultEffect = (EffectDTO)effectDTO.Clone();

            OptionalDataTypes optionalDataType = resultEffect.OptionalDataType;

            if (parameterNode != null)
            {
                // The file stores the type as an integer, which is cast to the enum.
                optionalDataType = (OptionalDataTypes)PListParseHelper
                    .GetValueLongNode(parameterNode, "OptionalDataType");
            }

            if (optionalDataType != resultEffect.OptionalDataType)
            {
                if (resultEffect.EffectName != "MIPLTextureOverlay_v1_Effect"
                    || resultEffect.ParamName != "Texture")
                {
                    return resultEffect; // not valid effect !!
                }
            }

            // Runs before the non-linear block, so ParseValue still sees IsNonLinearForRaw set and
            // stores the raw value.
            resultEffect.Value = ParseValue(parameterNode, resultEffect);

            resultEffect.OptionalData = ParseOptionalData(optionalDataType, parameterNode, effectDTO.OptionalData);
            resultEffect.OptionalDataInfo = ParseOptionalDataInfo(optionalDataType, parameterNode);
            // Converters are copied from the reference effect, then cleared below for non-linear
            // raw parameters.
            resultEffect.ConverterToMipl = effectDTO.ConverterToMipl;
            resultEffect.ConverterToModel = effectDTO.ConverterToModel;

            // Нелинейные параметры
            if (resultEffect.IsNonLinearForRaw)
            {
                resultEffect.IsNonLinearForRaw = false;
                resultEffect.ConverterToMipl = null; // Нелинейные параметры для RAW должны быть без конвертации
                resultEffect.ConverterToModel = null;
            }

            return resultEffect;
        }

        /// <summary>
        /// Only NamedString data carries an original file name, read from the "OptionalData"
        /// dictionary.
        /// </summary>
        private static string ParseOptionalDataInfo(OptionalDataTypes optionalDataType, DictionaryNode parameterNode)
        {
            if (parameterNode == null)
            {
                return null;
            }

            if (optionalDataType == OptionalDataTypes.NamedString)
            {
                DictionaryNode dataNode = PListParseHelper.GetDictionaryNode(parameterNode, "OptionalData");

                if (dataNode != null)
                {
                    return PListParseHelper.GetValueStringNode(dataNode, "MPParameterOptionalDataOrigFileNameKey");
                }
            }

            return null;
        }

        /// <summary>
        /// Without a parameter node, or when the expected node or key is missing, the reference
        /// optional data is kept. A found string path goes through ParseFileName and can come back
        /// as an empty string, which replaces the reference data.
        /// </summary>
        private static object ParseOptionalData(OptionalDataTypes optionalDataType, DictionaryNode parameterNode, object miplOptionalData)
        {
            if (parameterNode == null)
            {
                return miplOptionalData;
            }

            switch (optionalDataType)
            {
                case OptionalDataTypes.ArrayReal:
                {
                    ArrayNode optionalDataNode =
                        PListParseHelper.GetArrayNode(parameterNode, "OptionalData");
                    if (optionalDataNode != null)
                    {
                        // ArrayReal data becomes the list of reals read from the array.
                        return PListParseHelper.GetListRealNode(optionalDataNode, "OptionalData");
                    }

                    break;
                }
                case OptionalDataTypes.String:
                {
                    string data = PListParseHelper.GetValueStringNode(parameterNode, "OptionalData");
                    if (!string.IsNullOrEmpty(data))
                    {
                        return ParseFileName(data);
                    }
                    break;
                }
                case OptionalDataTypes.NamedString:
                {
                    DictionaryNode dataNode = PListParseHelper.GetDictionaryNode(parameterNode, "OptionalData");
                    if (dataNode != null)
                    {
                        var data = PListParseHelper.GetValueStringNode(dataNode, "MPParameterOptionalDataPathKey");
                        if (!string.IsNullOrEmpty(data))
                        {
                            return ParseFileName(data);
                        }
                    }

                    break;
                }
            }

            return miplOptionalData;
        }

        /// <summary>
        /// Without a parameter node the effect's default is used. Otherwise the plist value is read
        /// through float, then either stored as is for non-linear raw parameters (0.5 stays 0.5) or
        /// passed through ConverterToModel.
        /// </summary>
        private static double ParseValue(DictionaryNode parameterNode, EffectDTO effectDTO)
        {
            double value = effectDTO.Default;

            if (parameterNode != null)
            {
                float filterValue = (float)PListParseHelper.GetValueRealNode(parameterNode, "Value");

                if (effectDTO.IsNonLinearForRaw)
                {
                    value = filterValue;
                }
                else
                {
                    value = effectDTO.ConverterToModel.Invoke(filterValue, effectDTO);
                }
            }

            return value;
        }

        #endregion
    }
}
