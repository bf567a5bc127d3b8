/*
 * Maps a filter type and an effect/parameter name pair to the kind of optional data that parameter
 * carries, using a fixed static table. Pairs and filter types that are not in the table resolve to
 * OptionalDataTypes.None.
 */
using Common.Infrastructure.Enums;
using System.Collections.Generic;

namespace Common.Core.Storages
{
    public static class OptionDataTypesCollection
    {
        /// <summary>
        /// For example, (Curves, "MIPLCurveEffect", "R") gives ArrayReal, while the same pair under
        /// TextureOverlay gives None, because each filter type only searches its own list.
        /// </summary>
        public static OptionalDataTypes ParameterToOptionDataTypes(FilterType filterType, string miplEffectName, string miplParameterName)
        {
            OptionalDataTypes parameterType = OptionalDataTypes.None;
            // An unknown filter type returns None before the table is indexed, so no
            // KeyNotFoundException is raised.
            if (!_data.ContainsKey(filterType)) return parameterType;

            // The whole list is scanned without stopping, so if several entries matched, the last
            // one would win.
            _data[filterType].ForEach(x =>
            {
                if (x.Item2 == miplEffectName && x.Item3 == miplParameterName)
                {
                    parameterType = x.Item1;
                }
            });

            return parameterType;
        }

        /// <summary>
        /// Each filter type maps to its (data type, effect name, parameter name) entries. The
        /// texture and LUT filters have one NamedString "Texture" parameter each, and Curves has
        /// four ArrayReal entries, one for each of RGB, R, G and B.
        /// </summary>
        private static Dictionary<FilterType, List<System.Tuple<OptionalDataTypes, string, string>>> _data = new Dictionary<FilterType, List<System.Tuple<OptionalDataTypes, string, string>>>()
        {
            {
                FilterType.SkyReplacementAdjustmentLayer,
                new List<System.Tuple<OptionalDataTypes, string, string>>()
                {
                    new System.Tuple<OptionalDataTypes, string, string>(OptionalDataTypes.NamedString, "MIPLSkyReplacementEffect", "Texture")
                }
            },

            {
                FilterType.TextureOverlay,
                new List<System.Tuple<OptionalDataTypes, string, string>>()
                {
                    new System.Tuple<OptionalDataTypes, string, string>(OptionalDataTypes.NamedString, "MIPLTextureOverlayEffect", "Texture")
                }
            },

            {
                FilterType.TextureOverlayV1,
                new List<System.Tuple<OptionalDataTypes, string, string>>()
                {
                    new System.Tuple<OptionalDataTypes, string, string>(OptionalDataTypes.NamedString, "MIPLTextureOverlay_v1_Effect", "Texture")
                }
            },


            {
                FilterType.LUTMappingEffect,
                new List<System.Tuple<OptionalDataTypes, string, string>>()
                {
                    new System.Tuple<OptionalDataTypes, string, string>(OptionalDataTypes.NamedString, "MIPLLUTMappingEffect", "Texture")
                }
            },

            {
                FilterType.RawDevelopAdjustmentSubLayer,
                new List<System.Tuple<OptionalDataTypes, string, string>>()
                {
                    new System.Tuple<OptionalDataTypes, string, string>(OptionalDataTypes.NamedString, "MIPLRawDevelopCommonEffectID", "Texture")
                }
            },

            {
                FilterType.Curves,
                new List<System.Tuple<OptionalDataTypes, string, string>>()
                {
                    new System.Tuple<OptionalDataTypes, string, string>(OptionalDataTypes.ArrayReal, "MIPLCurveEffect", "RGB"),
                    new System.Tuple<OptionalDataTypes, string, string>(OptionalDataTypes.ArrayReal, "MIPLCurveEffect", "R"),
                    new System.Tuple<OptionalDataTypes, string, string>(OptionalDataTypes.ArrayReal, "MIPLCurveEffect", "G"),
                    new System.Tuple<OptionalDataTypes, string, string>(OptionalDataTypes.ArrayReal, "MIPLCurveEffect", "B")
                }
            },
        };
    }
}
