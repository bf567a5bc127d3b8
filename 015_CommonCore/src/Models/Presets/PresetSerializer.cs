/*
 * Turns a filters group into a property-list dictionary with creation info, serialized adjustment
 * layers, name, cached resources, group identifier, priority and uuid. Filters become dictionaries
 * of blend mode, effects, identifier, enabled flag and optional sublayers; effects list only their
 * changed parameters, each with value and optional data. Image and named-string data files are
 * copied into a resources folder under the user directory with GUID names, and each copy is
 * recorded as a source-to-relative-path pair that becomes CachedResources. Serialize resets these
 * per-call fields at the start, so one instance must not serialize two presets at once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Core.Containers.Models;
using Common.Core.DTO;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Interfaces.Presets;
using Common.Core.Processing.Presets;
using Common.Core.Helpers.Files;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using Common.MVVM.Extensions;
using PListNet;
using PListNet.Nodes;
using Unity;


namespace Common.Core.Models.Presets
{
    public class PresetSerializer : IPresetSerializer
    {
        #region Private members

        /// <summary>
        /// Set by each Serialize call; SaveTexture builds the resources folder under it.
        /// </summary>
        private string _pathToUserDirectory;
        /// <summary>
        /// Pairs of source path and slash-separated relative path, filled by SaveTexture during one
        /// Serialize call.
        /// </summary>
        private List<Tuple<string, string>> _listResources;

        #endregion //Private members

        /// <summary>
        /// The preset must also implement IFiltersGroupMIPL for the group identifier and uuid
        /// casts. The result's flag is true when at least one resource file was copied.
        /// </summary>
        public SerializePresetResult Serialize(IFiltersGroupDTO preset, int priority, string pathToUserDirectory)
        {
            _pathToUserDirectory = pathToUserDirectory;
            _listResources = new List<Tuple<string, string>>();
            var filterList = new ArrayNode();
            preset.Filters.ToList().ForEach(filter =>
            {
                var node = SerializeFilterByType(filter);
                if (node != null)
                {
                    filterList.Add(node);
                }
            });

            var resultDictionary = new DictionaryNode
                    {
                        {"CreationInfo", PListHelper.CreationInfo()},
                        {"AdjustmentLayers", filterList},
                        {"Name", new StringNode(preset.Name)},
                        {"CachedResources", SerializeCachedResources()},
                        {"group_identifier", new StringNode(((IFiltersGroupMIPL)preset).GroupIdentifier)},
                        {"priority", new IntegerNode(priority)},
                        {"uuid", new StringNode(((IFiltersGroupMIPL)preset).Uuid)},
                    };

            return new SerializePresetResult(resultDictionary, _listResources.HasItems());
        }

        /// <summary>
        /// Hidden filters and filters of type None are left out; only top-level filters pass
        /// through this check.
        /// </summary>
        protected virtual bool CanSerialize(IFilterDTO filter)
        {
            return !filter.IsHidden && filter.FilterType != FilterType.None;
        }

        private DictionaryNode SerializeCachedResources()
        {
            var dictionary = new DictionaryNode();
            // Keys are source paths, or thumbnail target paths; a repeated key keeps only the last
            // relative path.
            _listResources.ForEach(x => dictionary[x.Item1] = new StringNode(x.Item2));
            return dictionary;
        }


        #region [Serialize]

        private DictionaryNode SerializeFilterByType(IFilterDTO filter)
        {
            if (!CanSerialize(filter))
            {
                return null;
            }

            switch (filter.FilterType)
            {
                default:
                    return SerializeFilterDefault(filter);
            }
        }

        /// <summary>
        /// Sublayers are serialized without the CanSerialize check, so hidden sublayers are written
        /// too; an empty list still produces a dictionary with an empty array.
        /// </summary>
        private DictionaryNode SerializeSubFilters(IFilterDTO filter)
        {
            if (filter.SubFilters == null)
            {
                return null;
            }

            var subFilterList = new ArrayNode();
            foreach (var subFilter in filter.SubFilters)
            {
                subFilterList.Add(SerializeFilterDefault(subFilter));
            }

            return new DictionaryNode
                {
                    {"AdjustmentLayers", subFilterList},
                };
        }

        private DictionaryNode SerializeFilterDefault(IFilterDTO filter)
        {
            var effects = new ArrayNode();
            // Parameters are grouped by effect name, one effect entry per group, each serialized
            // with the owning filter's ID.
            filter.Effects.GroupBy(x => x.EffectName).Select(o => SerializeEffects(o, filter.ID)).ToList().ForEach(item => effects.Add(item));
            var subFilters = SerializeSubFilters(filter);
            // Face enhancer filters are written with the recursive adjustment layer identifier.
            var filterType = filter.FilterType == FilterType.FaceEnhancerEffect ? FilterType.AdjustmentLayerRecursive : filter.FilterType; 
            var filterDictionary = new DictionaryNode
            {
                {"BlendModeIdentifier", new StringNode(filter.BlendMode.ToString())},
                {"Effects", effects},
                {"Identifier", new StringNode(filterType.GetDescription())},
                {"Enabled", new BooleanNode(filter.LayerEnabled == LayerEnabledEnum.Enable)}
            };
            if (subFilters != null)
            {
                filterDictionary.Add("Sublayers", subFilters);
            }

            return filterDictionary;
        }

        private DictionaryNode SerializeEffects(IGrouping<string, IEffectDTO> effects, uint filterID) 
        {
            var identifier = effects.Key;
            // Raw-specific effect names are written under their non-raw names, so the preset loads
            // on any layer type.
            if (identifier == "MIPLRawWhiteBalanceEffect")
            {
               identifier = "MIPLWhiteBalanceEffect"; 
            }
            if (identifier == "MIPLRawDevelopCommonEffectID")
            {
                identifier = "MIPLDevelopCommonEffectID";
            }
            return new DictionaryNode{
                {"Identifier", new StringNode(identifier)},
                {"Parameters", SerializeParameter(effects, filterID)}
            };
        }

        private DictionaryNode SerializeParameter(IEnumerable<IEffectDTO> parameters, uint filterID)
        {
            var parameterDictionary = new DictionaryNode();
            foreach (var param in parameters)
            {
                // Unchanged parameters are skipped, so an effect with no changes gets an empty
                // Parameters dictionary.
                if (IsEffectChanged(param))
                {
                    var p = (IEffectMIPL)param;
                    double value = 0;
                    // Parameters marked non-linear for raw store their raw Value; all others store
                    // the MIPL-converted value.
                    if (param.IsNonLinearForRaw)
                    {
                        value = param.Value;    
                    }
                    else
                    {
                       value = p.GetValue();
                    }
                    parameterDictionary.Add(param.ParamName,
                        SerializeParamValue(value, param.OptionalDataType, p.OptionalData, param.OptionalDataInfo, filterID));
                }
            }

            return parameterDictionary;
        }

        private bool IsEffectChanged(IEffectDTO param)
        {
            EffectDTO e = (EffectDTO) param;
            return (e.IsEffectChanged());
        }

        private DictionaryNode SerializeParamValue(double value, OptionalDataTypes optionalDataType, object optionalData, object optionalDataInfo, uint filterID)
        {
            // The optional data type is stored as its integer code; types outside the three listed
            // get only the code and value.
            switch (optionalDataType)
            {
                case OptionalDataTypes.NamedString:
                    return new DictionaryNode
                    {
                        {"OptionalData", SerializeNamedStringParameter(optionalData, optionalDataInfo, filterID)},
                        {"OptionalDataType", new IntegerNode((int) optionalDataType)},
                        {"Value", new RealNode(value)}
                    };
                case OptionalDataTypes.Image:
                    return new DictionaryNode
                    {
                        {"OptionalData", new StringNode(SaveTexture(optionalData, filterID, isSaveTumb:true))},
                        {"OptionalDataType", new IntegerNode((int) optionalDataType)},
                        {"Value", new RealNode(value)}
                    };
                case OptionalDataTypes.ArrayReal:
                {
                    var arrayNode = GetArrayNodeFromArrayReal(optionalData);
                    return new DictionaryNode
                    {
                        {"OptionalData", arrayNode},
                        {"OptionalDataType", new IntegerNode((int) optionalDataType)},
                        {"Value", new RealNode(value)}
                    };
                }
                default:
                    return new DictionaryNode
                    {
                        {"OptionalDataType", new IntegerNode((int) optionalDataType)},
                        {"Value", new RealNode(value)}
                    };
            }
        }

        private DictionaryNode SerializeNamedStringParameter(object optionalData, object optionalDataInfo,
            uint filterID)
        {
            var name = optionalDataInfo as string ?? string.Empty;
            // Named-string files are copied without a thumbnail; null data gives an empty path.
            var path = optionalData == null ? string.Empty : SaveTexture(optionalData, filterID, false);

            return new DictionaryNode
            {
                {"MPParameterOptionalDataOrigFileNameKey", new StringNode(name)},
                {"MPParameterOptionalDataPathKey", new StringNode(path)}
            };
        }

        /// <summary>
        /// Returns the original source path, not the copy; the copy's location is reachable only
        /// through CachedResources. Non-string or empty data returns an empty string.
        /// </summary>
        private string SaveTexture(object optionalData, uint filterID, bool isSaveTumb = false)
        {
            if (!(optionalData is string))
            {
                return string.Empty;
            }
            var sourcePath = (string) optionalData;

            if (string.IsNullOrEmpty(sourcePath))
            {
                return string.Empty;
            }

            var local = _pathToUserDirectory;
            var resourcesDir = "resources";
            var dirSrc = Path.Combine(local, resourcesDir);

            try
            {
                // A fresh GUID name keeps each copy unique, so File.Copy, which does not
                // overwrite, does not collide. For C:\t\wood.png the entry is (C:\t\wood.png,
                // /resources/<guid>.png).
                var newId = Guid.NewGuid();
                var trgPathShort = resourcesDir + "\\" + newId + Path.GetExtension(sourcePath);
                var trgPathShortTumb = resourcesDir + "\\" + newId + FiltersPreviewCollection.FileExtension;
                Directory.CreateDirectory(dirSrc);
                var trgPath = Path.Combine(dirSrc, newId + Path.GetExtension(sourcePath));
                var trgPathTumb = Path.Combine(dirSrc, newId + FiltersPreviewCollection.FileExtension);
                File.Copy(sourcePath, trgPath);
                // Recorded before the thumbnail step, so if the thumbnail copy throws, this entry
                // stays while the method returns an empty string.
                _listResources.Add(new Tuple<string, string>(sourcePath, "/" + trgPathShort.Replace("\\", "/")));
                
                //Save tumb file
                if (isSaveTumb)
                {
                    // The preview file name is resolved through the container; the recorded key is
                    // the thumbnail's target path, not its source.
                    var srcPreviewPath = IOContainer.Instance.Resolve<FiltersPreviewCollection>().GetFileNameExpanded(sourcePath);
                    File.Copy(srcPreviewPath, trgPathTumb);
                    _listResources.Add(new Tuple<string, string>(trgPathTumb, "/" + trgPathShortTumb.Replace("\\", "/")));
                }
                return sourcePath;

            }
            catch
            {
                return string.Empty;
            }
        }

        private ArrayNode GetArrayNodeFromArrayReal(object arrayReal)
        {
            var arrayNode = new ArrayNode();
            // Only a List<float> is expanded; any other value yields an empty array.
            if (arrayReal is List<float> array)
            {
                foreach (var item in array)
                {
                    arrayNode.Add(new RealNode(item));
                }
            }

            return arrayNode;
        }


        #endregion // [Serialize]
    }
}
