/*
 * Maps a filter type, an effect name and a parameter name to the kind of control that parameter
 * uses, with Slider as the fallback. A fixed static table lists, for each filter type, the
 * parameters that are not sliders; every entry shown marks its parameter as OptionalData, and only
 * Curves has more than one entry, one for each of its RGB, R, G and B channels.
 */
#region [Using directives]

using Common.Infrastructure.Enums;
using System;
using System.Collections.Generic;

#endregion

namespace Common.Core.Storages
{
	public static class EffectsTypesCollection
	{
		#region [Fields]

		/// <summary>
		/// Each tuple is (effect type, effect name, parameter name); a parameter missing from its
		/// filter type's list counts as a slider.
		/// </summary>
		private static Dictionary<FilterType, List<Tuple<EffectType, string, string>>> _data = new Dictionary<FilterType, List<Tuple<EffectType, string, string>>>
		{
			{ FilterType.SkyReplacementAdjustmentLayer, new List<Tuple<EffectType, string, string>> { new Tuple<EffectType, string, string>(EffectType.OptionalData, "MIPLSkyReplacementEffect", "Texture")}},
			{ FilterType.TextureOverlay, new List<Tuple<EffectType, string, string>> { new Tuple<EffectType, string, string>(EffectType.OptionalData, "MIPLTextureOverlayEffect", "Texture")}},
			{ FilterType.TextureOverlayV1, new List<Tuple<EffectType, string, string>> { new Tuple<EffectType, string, string>(EffectType.OptionalData, "MIPLTextureOverlay_v1_Effect", "Texture")}},
			{ FilterType.LUTMappingEffect, new List<Tuple<EffectType, string, string>> { new Tuple<EffectType, string, string>(EffectType.OptionalData, "MIPLLUTMappingEffect", "Texture")}},
			{ FilterType.Presets, new List<Tuple<EffectType, string, string>> { new Tuple<EffectType, string, string>(EffectType.OptionalData, "MIPLRawDevelopCommonEffectID", "Texture")}},
			{ FilterType.Curves, new List<Tuple<EffectType, string, string>> { new Tuple<EffectType, string, string>(EffectType.OptionalData, "MIPLCurveEffect", "RGB"), new Tuple<EffectType, string, string>(EffectType.OptionalData, "MIPLCurveEffect", "R"), new Tuple<EffectType, string, string>(EffectType.OptionalData, "MIPLCurveEffect", "G"), new Tuple<EffectType, string, string>(EffectType.OptionalData, "MIPLCurveEffect", "B")}}
		};

		#endregion

		#region [Methods]

		/// <summary>
		/// For example, (Curves, "MIPLCurveEffect", "G") returns OptionalData, while (Curves,
		/// "MIPLCurveEffect", "Luma") or any filter type not in the table returns Slider.
		/// </summary>
		public static EffectType ParameterToParameterEnum(FilterType filterType, string miplEffectName, string miplParameterName)
		{
			var parameterType = EffectType.Slider;

			if (!_data.ContainsKey(filterType))
			{
				return parameterType;
			}

			// The whole list is scanned and the last matching tuple wins, so a later duplicate
			// decides. Names compare by exact, case-sensitive equality, and a null name matches
			// nothing.
			_data[filterType].ForEach(x => { if (x.Item2 == miplEffectName && x.Item3 == miplParameterName) { parameterType = x.Item1; } });

			return parameterType;
		}

		#endregion
	}
}
