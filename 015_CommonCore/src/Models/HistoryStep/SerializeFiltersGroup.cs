/*
 * Turns a filters group DTO into a property-list array for a history step, with one dictionary per
 * filter. Each dictionary holds opacity, enabled and hidden flags, blend mode, effects grouped by
 * effect name, an optional mask file name and nested sub-filter dictionaries. As it goes it
 * collects the full paths of the mask and texture cache files that the step refers to in
 * CachedFilesNames, while the plist itself stores only their file names. Serialize starts a new
 * list on each call. The document provides the cache manager and masks service, and the preferred
 * canvas size is written into every filter entry.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Common.Core.DTO;
using Common.Core.Helpers;

using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using PListNet;
using PListNet.Nodes;

namespace Common.Core.Models.HistoryStep
{
    internal class SerializeFiltersGroup
    {
        private IImageDocument _document;
        private Size _preferredCanvasSize;

        /// <summary>
        /// Full paths of cache files referenced by the latest Serialize call, including those added
        /// while serializing sub-filters, masks and named-string textures.
        /// </summary>
        public List<string> CachedFilesNames { get; private set; }
        public SerializeFiltersGroup(IImageDocument document, Size preferredCanvasSize)
        {
            if (document == null)
                throw new ArgumentNullException(nameof(document)); 
            _document = document;
            _preferredCanvasSize = preferredCanvasSize;
        }
        public ArrayNode Serialize(IFiltersGroupDTO filtersGroup)
        {
            CachedFilesNames = new List<string>();
            var filterList = new ArrayNode();
            filtersGroup.Filters.ToList().ForEach(filter =>
            {
                var proc = SerializeFilterDefault(filter);
                if (proc != null)
                    filterList.Add(proc);                
            });
            return filterList;
        }
        public ArrayNode SerializeSubFilters(IFilterDTO filter)
        {
            // Returning null makes the caller omit the SubLayersStates key. An empty sub-filter
            // list instead produces an empty array.
            if (filter.SubFilters == null)
            return null;
            var subFilterList = new ArrayNode();
            foreach (var sf in filter.SubFilters)
            {
                // Recursive: each sub-filter's own sub-filters are nested inside its dictionary.
                subFilterList.Add(SerializeFilterDefault(sf));
            }
            return subFilterList;
        }
        private DictionaryNode SerializeFilterDefault(IFilterDTO filter)
        {
            var effects = new ArrayNode();
            // Every effect must implement IEffectMIPL. Effects sharing an EffectName are grouped
            // into one entry, so several parameter DTOs of one effect become one Identifier plus
            // one Parameters dictionary.
            filter.Effects.GroupBy(x => ((IEffectMIPL)x).EffectName).Select(o => SerializeEffects(o))
                .ToList().ForEach(item => effects.Add(item));
            var subFilters = SerializeSubFilters(filter);
            var enable = true;
            // Only DisableByUser is written as disabled, and any other LayerEnabled value counts
            // as enabled.
            if (filter.LayerEnabled == LayerEnabledEnum.DisableByUser)
                enable = false;
            var filterTypeName = filter.FilterType.GetDescription();
            // The doubled braces in the canvas-size format produce literal braces, so a 1920 by
            // 1080 size is written as "{1920, 1080}".
            var filterData = new DictionaryNode
            {
                {"Amount", new RealNode(filter.Opacity)},
                {"Enabled", new BooleanNode(enable)},
                {"Hidden", new BooleanNode(filter.IsHidden)},
                {"Identifier", new StringNode(filter.State.ToString())},
                {"MaskEnabled", new BooleanNode(true)},
                {"Name", new StringNode(filter.Name)},
                {
                    "BlendModeIdentifier",
                    new StringNode(filter.BlendMode.ToString())
                },
                {
                    "BlendModeModified",
                    new BooleanNode(filter.IsBlendModeChanged)
                },
                {"EffectsArray", effects},
                {"LayerIdentifier", new StringNode(filterTypeName)},
                {"PreferredCanvasSize", new StringNode( string.Format("{{{0}, {1}}}", _preferredCanvasSize.Width, _preferredCanvasSize.Height))}
            };
            var serializeMask = SerializeMask(filter);
            if (serializeMask != null)
            filterData.Add("HistoryMaskName", serializeMask);
            if (subFilters != null)
            filterData.Add(new KeyValuePair<string, PNode>("SubLayersStates", subFilters));
            return filterData;
        }

        private StringNode SerializeMask(IFilterDTO filter)
        {
            if (filter.Mask == null)
                return null;
            // The mask's cache file is looked up from MaskState; its full path is recorded for the
            // caller, and only the file name goes into the plist.
            var maskCachedFile = _document.CacheManager.GetMaskCachedFile(filter.MaskState);
            CachedFilesNames.Add(maskCachedFile);
            _document.MasksService.MaskCacheUpdate(_document, filter.ID);
            return new StringNode(Path.GetFileName(maskCachedFile));
        }
        private DictionaryNode SerializeEffects(IGrouping<string, IEffectDTO> effects)
        {
            var name = effects.Key;
            return new DictionaryNode
            {
                {"Identifier", new StringNode(name)},
                {"Parameters", SerializeParameter(effects)}
            };
        }
        private DictionaryNode SerializeParameter(IEnumerable<IEffectDTO> parameters)
        {
            var result = new DictionaryNode();
            foreach (var param in parameters)
            {
                var paramValue = SerializeParamValue(param);
                if (paramValue != null)
                    result.Add(param.ParamName, paramValue);
            }

            return result;
        }


        private bool IsEffectChanged(IEffectDTO param)
        {
            return ((EffectDTO)param).IsEffectChanged();
        }

        /// <summary>
        /// The dictionary's shape depends on the optional data type. NamedString and ArrayReal add
        /// an OptionalData entry. Other types add NonlinearForRaw and NormalizedValue only for
        /// NormalizedEffectDTO instances. Every shape includes OptionalDataType as an integer and
        /// Value as a real.
        /// </summary>
        private DictionaryNode SerializeParamValue(IEffectDTO effectDTO)
        {
            var effectDTOMIPL = (IEffectMIPL)effectDTO;
            var value = effectDTOMIPL.GetValue();

            var optionalDataType = effectDTO.OptionalDataType;
            var optionalData = effectDTOMIPL.OptionalData;            
            var optionalDataInfo = effectDTO.OptionalDataInfo;
            DictionaryNode parameter = null;
            switch (optionalDataType)
            {
                case OptionalDataTypes.NamedString:
                    parameter = new DictionaryNode
                    {
                        {"OptionalData", SerializeNamedStringParameter(optionalData, optionalDataInfo)},
                        {"OptionalDataType", new IntegerNode((int) optionalDataType)},
                        {"Value", new RealNode(value)}
                    };
                    break;
                case OptionalDataTypes.ArrayReal:
                    parameter = new DictionaryNode
                    {
                        {"OptionalData", GetArrayNodeFromArrayReal(optionalData)},
                        {"OptionalDataType", new IntegerNode((int) optionalDataType)},
                        {"Value", new RealNode(value)}
                    };
                    break;
                default:
                    parameter = new DictionaryNode();
                    if (effectDTO is NormalizedEffectDTO)
                    {
                        parameter.Add("NonlinearForRaw", new BooleanNode(effectDTO.IsNonLinearForRaw));
                        parameter.Add("NormalizedValue",
                            new RealNode(EffectDTONormalizeValueHelper.NormalizeValue((NormalizedEffectDTO) effectDTO)));
                    }

                    parameter.Add("OptionalDataType", new IntegerNode((int) optionalDataType));
                    parameter.Add("Value", new RealNode(value));
                    break;
            }

            return parameter;
        }

        /// <summary>
        /// The original file name is taken from optionalDataInfo only when that object is a string.
        /// The cached file name comes from the texture path in optionalData.
        /// </summary>
        private DictionaryNode SerializeNamedStringParameter(object optionalData, object optionalDataInfo)
        {
            var currentName = string.Empty;
            if (optionalDataInfo != null)
            currentName = optionalDataInfo as string;
            
            return new DictionaryNode
            {
                {
                    "MPParameterOptionalDataOrigFileNameKey",
                    new StringNode(currentName)
                },
                {
                    "MPCachedFileNameOptionalDataKey",
                    new StringNode(Path.GetFileName(LoadTexture(optionalData)))
                }
            };

        }

        /// <summary>
        /// A non-empty texture path is recorded in CachedFilesNames; the cache manager's serialized
        /// name is returned and reduced to a file name by the caller.
        /// </summary>
        private string LoadTexture(object optionalData)
        {
            var file = optionalData as string;
            if(!string.IsNullOrEmpty(file))
                CachedFilesNames.Add(file);
            
            return _document.CacheManager.SerializeCacheName(file);   

        }

        /// <summary>
        /// Only a List&lt;float&gt; is read; any other object, including null, yields an empty
        /// array.
        /// </summary>
        private ArrayNode GetArrayNodeFromArrayReal(object arrayReal)
        {
            var result = new ArrayNode();
            var list = arrayReal as List<float>;
            if (list == null)
            {
                return result;
            }

            foreach (var item in list)
            {
                result.Add(new RealNode(item));
            }

            return result;
        }
    }
}
